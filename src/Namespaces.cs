// Namespaces that files import but whose types are not part of this code; declaring them lets the
// using directives (and the alias "using CFG = VP_ProtoCol;") resolve.
namespace Zdp.Ssi { }
namespace Zdp.Ssi.Manger { }
namespace ProtoTypeBuffer { }
namespace VP_ProtoCol { }
namespace musicDataDef { }
namespace uDebugSys { }
namespace LostPlanetNameSpace { }
namespace FadeTestNameSpace { }
