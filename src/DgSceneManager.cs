/*
 * SceneEffectManager.cs
 * 这个类说明在一个场景里面有effect 动画 颜色变化，摄像机抖动
 * 都需要在这里进行处理（时间相互关联）
*/
using UnityEngine;
using System.Collections;

/// <summary>
/// Runs a scene's timed effects from command strings: particle groups, looping object animations, a
/// camera animation clip, camera shake, ambient-light fades and material brightness fades. Targets
/// are found by object name in m_particleList, so FillParticleGroup must run before any command is
/// handled; Start does this.
/// </summary>
public class DgSceneManager : MonoBehaviour
{
	
	public GameObject[] m_sceneEffects;
	/// <summary>
	/// m_sceneEffects entries go into m_particleList as they are. m_ProParticles entries are
	/// deactivated first, so they stay hidden until a start command turns them back on.
	/// </summary>
	public GameObject[] m_ProParticles;
	
	
	/// <summary>
	/// Holds the event type of the most recent start or del command.
	/// </summary>
	public SceneEffectEvent m_sceneEffect;
	
	
	private Camera m_curCamera;
	
	
	public GameObject m_sceneObject;
	public string[] m_objColorNames;
	
	/// <summary>
	/// Target brightness on the 0-255 scale and fade time in seconds, used by the objcolor start
	/// and del commands.
	/// </summary>
	public float m_objColorTo;
	public float m_objColorDuration;
	
	/// <summary>
	/// Start uses these for its opening fade. A value of zero counts as unset and is replaced: 1
	/// for the target and 0.1 seconds for the duration.
	/// </summary>
	public float m_startObjColorTo;
	public float m_startObjColorDuration;
	
	/// <summary>
	/// Every by-name lookup scans this list. For duplicate names, the particle, trail and animation
	/// commands act on every match. GetCameraAnim and GetObjectColor return only the first match.
	/// </summary>
	public ArrayList m_particleList = new ArrayList();
	
	public ArrayList m_animList = new ArrayList();
	
    public static DgSceneManager sInstance = null;
	
	/// <summary>
	/// Camera animation state, kept between StartCameraAnimation and the EndCameraAnimation that it
	/// schedules.
	/// </summary>
	private AnimationClip resAnim = null; 
	
    private Animation cameraAim = null;
	
    private AnimationState animState;
	
	/// <summary>
	/// The ambient fade state below is set by ProceSceneColor and advanced once per FixedUpdate by
	/// UpdateColor.
	/// </summary>
	private Color fromColor;
	
	private Color toColor;
	
	private Color curColor;
	
	private float speed;
	
	private bool startChangeColor = false;
	
	/// <summary>
	/// Counts the steps of the current ambient fade and is reset to 0 when the fade ends.
	/// </summary>
	private int index = 0;
	
	private float r_value;
	
	private float g_value;
	
	private float b_value;
	/// <summary>
	/// Camera position saved before a camera animation so that it can be put back afterwards.
	/// </summary>
	private Vector3 m_beforeVecter = Vector3.zero;
	
	void Awake()
	{
		// Keeps an instance that is already set. Otherwise it takes whichever DgSceneManager
		// FindObjectOfType returns.
		if ( sInstance == null ) {
			sInstance= GameObject.FindObjectOfType( typeof(DgSceneManager) ) as DgSceneManager;
        }
	}
	
    void Start()
    {
		FillParticleGroup();
        // Needs an object named Def_Camera with a Camera. Camera animation and the position
        // restore both use it.
        m_curCamera =GameObject.Find("Def_Camera").camera;
		if( m_startObjColorDuration == 0f )
		{
			m_startObjColorDuration = 0.1f;
		}
		if( m_startObjColorTo == 0f )
		{
			m_startObjColorTo = 1f;
		}
		// Fades the m_objColorNames objects from m_startObjColorTo to 255 on the 0-255 scale. With
		// the defaults this runs from 1/255 up to 1 in 0.02 s steps over about 0.1 s.
		ProObjColor(true,m_startObjColorTo,255f,m_startObjColorDuration);
    }
	
	/// <summary>
	/// Runs in FixedUpdate so that, at Unity's default 0.02 s fixed timestep, each ambient step
	/// matches the 0.02 divisor used in ProceSceneColor.
	/// </summary>
	void FixedUpdate()
	{
		UpdateColor();//控制场景颜色
	}
	
	public void FillParticleGroup()
	{
		m_particleList.Clear();
		
		foreach(GameObject obj in m_sceneEffects)
		{
			m_particleList.Add(obj);	
		}
		
		foreach(GameObject obj in m_ProParticles)
		{
			obj.active = false;
			m_particleList.Add(obj);	
		}
		gameObject.active = true;
	}
	
	/// <summary>
	/// 添加的特效名称规则：start&&event_particleName 或者 del&&event_particleName
	///            example:start@effect_newLight
	/// </summary>
	/// <param name='particleName'>
	/// Particle name.
	/// </param>
	public void ProEffectByName(string particleName)
	{
		// Expected format is verb@event_name, e.g. start@effect_newLight. Here part 0 is start.
		// The text before the first underscore of part 1, effect, picks the enum value, and all of
		// part 1 is the object name. A string without @ makes effectOrder[1] throw, and any verb
		// other than start or del is ignored.
		string[] effectOrder = particleName.Split('@');
		
		if( effectOrder[0] == "start" )
		{
		  ProStartSceneEvent(GetEventEnum(effectOrder[1]),effectOrder[1]);
		}
		else if( effectOrder[0] == "del")
		{
		  ProEndSceneEvent(GetEventEnum(effectOrder[1]),effectOrder[1]);	
		}
	}
	
	/// <summary>
	/// 特效对应的事件有五种，摄像机抖动是比较特殊的，所以先做优先处理，其他四种都是添加与删除效果（特效类型/name）
	/// 后来UI的特效提到特效里面来，方便以后的提升相关的UI或者场景动画
	/// </summary>
	private void StarEffectByName(string particleName)
	{
	   // shakecamera is matched against the whole string and returns before any UI or particle
	   // handling.
	   if( particleName == "shakecamera" )
	   {
	     PlayShakeCamera();	
		 return;
	   }
	   if( isUIEffect(particleName) )
	   {
		  OpenUIEffect(particleName);
	   }
	   else
	   {
		  PlayParticles(particleName);
	   }
	}
	/// <summary>
	/// 判断 UI 特效是特殊特效，地图场景里面有action_发现新地点 或者地图上的tips图片
	/// </summary>
	private bool isUIEffect(string name)
	{
		return false;
	}
	private void DeleEffectByName(string lowParticle)
	{
		if( isUIEffect(lowParticle) )
		{
			CloseUIEffect(lowParticle);
			return;
		}
		// Only children that carry a ParticleSystem or TrailRenderer are deactivated. The group
		// object itself and its other children stay active.
		foreach(GameObject curPar in m_particleList)
		{
		   if( curPar.name != lowParticle)
		   {
			  continue;
		   }
		   ParticleSystem[] poClips =  curPar.GetComponentsInChildren<ParticleSystem>();
		   foreach(ParticleSystem poChild in poClips)
		   {
				poChild.gameObject.active = false;
		   }
		   TrailRenderer[] trailClips = curPar.GetComponentsInChildren<TrailRenderer>();
		   foreach(TrailRenderer trailChild in trailClips)
		   {
				trailChild.gameObject.active = false;
		   }
		}
	}
	private void PlayParticles(string lowParticle)
	{
		Debug.Log(lowParticle);
		foreach(GameObject curPar in m_particleList)
		{
		   if( curPar.name != lowParticle)
		   {
			  continue;
		   }
		   OpenAllParticle(curPar);
		}
	}
	private void OpenAllParticle(GameObject particleGroup)
	{
	   // The true argument includes inactive children, so objects hidden by FillParticleGroup are
	   // found. Every transform, including the group root, is switched back on.
	   Transform[] childrenTrans = particleGroup.GetComponentsInChildren<Transform>(true);
	   foreach(Transform child in childrenTrans)
	   {
		   child.gameObject.active = true;   
	   }
	}
	
	private void OpenUIEffect(string uiEffectName)
	{
	   PanelManager.instance.ShowPanel(uiEffectName);
	}
	private void CloseUIEffect(string uiEffectName)
	{
	   PanelManager.instance.HidePanel(uiEffectName);
	}
	/// <summary>
	/// 摄像机抖动
	/// </summary>
	public void PlayShakeCamera()
	{
		// Searches this manager's own children, inactive ones included. Only the first
		// EffectShakeCamera found is activated and started, and nothing happens if there is none.
		EffectShakeCamera[] effect = gameObject.GetComponentsInChildren<EffectShakeCamera>(true);
		if( effect.Length == 0 )
		{
		  return;	
		}
		effect[0].gameObject.active = true;
	    effect[0].shakeCamera();
	}
	
	private SceneEffectEvent GetEventEnum(string eventStr)
	{
		string effectEnum = splitEvent(eventStr);
	    // Enum.Parse is case-sensitive and throws when the prefix names no SceneEffectEvent
	    // member.
	    return (SceneEffectEvent)System.Enum.Parse(typeof(SceneEffectEvent),effectEnum);
	}
	
	private string splitEvent(string eventStr)
	{
		// animcamera_mapstart gives animcamera. A name with no underscore falls back to kStart.
		string[] eventOrder = eventStr.Split('_');
		if( eventOrder.Length < 2 )
		{
		  return "kStart";	
		}
	    return eventOrder[0];
	}
	
	private void ProStartSceneEvent(SceneEffectEvent curEvent,string order)
	{
	    m_sceneEffect = curEvent;
		switch(curEvent)
		{
		  case SceneEffectEvent.effect:	
			PlayParticles(order);
		     break;
		  case SceneEffectEvent.animcamera:
			StartCameraAnimation(order);
		     break;
		  case SceneEffectEvent.anim:
			StartSceneBuildAnim(order);
		     break;
		  case SceneEffectEvent.shakecamera:
			PlayShakeCamera();
		      break;
		  case SceneEffectEvent.color:
			 ProceSceneColor(order);
		     break;
		  case SceneEffectEvent.objcolor:
			// Fades the m_objColorNames objects from full brightness (255) down to m_objColorTo.
			ProObjColor(true,255f,m_objColorTo,m_objColorDuration);
		     break;
		}
	}
	
	private void ProEndSceneEvent(SceneEffectEvent curEvent,string order)
	{
	    m_sceneEffect = curEvent;
		switch(curEvent)
		{
		  case SceneEffectEvent.effect:	
			DeleEffectByName(order);
		     break;
		  case SceneEffectEvent.animcamera:
		     // animcamera, shakecamera and color have no end step. The camera clip ends through
		     // its Invoke, and the shake and the ambient fade stop on their own timers.
		     break;
		  case SceneEffectEvent.anim:
			EndSceneBuildAnim(order);
		     break;
		  case SceneEffectEvent.shakecamera:
		      break;
		  case SceneEffectEvent.color:
		     break;
		  case SceneEffectEvent.objcolor:
		    // Reverse of the start fade: from m_objColorTo back up to 255.
		    ProObjColor(false,m_objColorTo,255f,m_objColorDuration);
		     break;
		}
	}
	
	#region camera animation
	//播放游戏摄像机动画，动画名称是这样的，animcamera_mapstart
	private void StartCameraAnimation( string animationName )
	{
		// Saves the camera position first, so EndCameraAnimation can restore it after the clip has
		// moved the camera.
		GetCameraLastPoint();
		 
		GameObject animObject = GetCameraAnim(animationName);
		if( animObject == null )
		{
		  return;	
		}
		// The clip lives on a scene object whose name equals the full order text, and the clip
		// must carry that same name. If either lookup fails, nothing plays.
		resAnim = animObject.GetComponent<Animation>().GetClip(animationName);
		if ( resAnim == null )
        {
            return;
        }

        cameraAim = m_curCamera.GetComponent<Animation>();
        cameraAim.clip = resAnim;
        // Adds the clip to the camera's own Animation component under the order name, and Play
        // then uses that name.
        cameraAim.AddClip(resAnim, animationName);
        animState = cameraAim[animationName];
        animState.speed = 1f;
        cameraAim.Play(animationName);

        // Cleanup is scheduled for one pass of the clip at speed 1.
        Invoke("EndCameraAnimation", animState.length);
	}
	
	private string GetCameraAnimationPath()
	{
	   string curPath = dgSceneManager.sInstance.GetBackgroundName(gStaticVarNew.instance.sDgBackgroundID);
	   string[] pathName = curPath.Split('/');
	   // Keeps the first two slash-separated parts of the background name, e.g. scene/map01/bg
	   // gives scene/map01/animcamera/. A name with fewer than two parts throws.
	   return pathName[0]+"/"+pathName[1]+"/animcamera/";
	}
	
	//摄像机动画结束以后，场景的摄像机位置manager animation
	private void EndCameraAnimation()
	{
	   // Stops the camera clip, removes the clip that was added, and then moves the camera back to
	   // the saved position.
	   cameraAim.Stop();
       if (null != resAnim) {
           cameraAim.RemoveClip(resAnim);
           resAnim = null;
       }
       SetCameraLastPoint();
	}
	
	//会动特效，马车
	private void StartSceneBuildAnim(string animationName)
	{
	   foreach(GameObject curPar in m_particleList)
	   {
		   if( curPar.name != animationName)
		   {
			  continue;
		   }
		   Animation curAnim = curPar.GetComponent<Animation>();
		   if( curAnim == null )
		   {
			  continue;	 
		   }
		   // Forces looping, so the animation keeps playing until a del command reaches
		   // EndSceneBuildAnim.
		   curAnim.wrapMode = WrapMode.Loop;
		   curAnim.Play();
	   }
	}
	
	//获取摄像机动画
	private GameObject GetCameraAnim(string cameraAnim)
	{
		for(int i=0;i<(int)m_particleList.Count;++i)
		{
			GameObject animObject = (GameObject)m_particleList[i];
		    if( animObject.name == cameraAnim )
			{
			   return animObject;
			}
		}
		
		return null;
	}
	private void EndSceneBuildAnim(string animationName)
	{
	   foreach(GameObject curPar in m_particleList)
	   {
		   if( curPar.name != animationName)
		   {
			  continue;
		   }
		   Animation curAnim = curPar.GetComponent<Animation>();
		   curAnim.Stop();
	   }
	}
	
	private void GetCameraLastPoint()
	{
		m_beforeVecter = m_curCamera.transform.position;
	}
	private void SetCameraLastPoint()
	{
		m_curCamera.transform.position = m_beforeVecter;	
	}
	
	
	#endregion
	
	
	
	#region scene color
	//UI Color的处理
	private void ProceSceneColor(string order)
	{
		int backgroundId = gStaticVarNew.instance.sDgBackgroundID;
		string fromColorOrder = SceneColorConfig.GetFromColor(backgroundId,order);
		string toColorOrder = SceneColorConfig.GetToColor(backgroundId,order);
		// speed acts as the fade length in seconds. speed/0.02 is the number of fixed steps, e.g.
		// 1 second gives about 50.
		speed = SceneColorConfig.GetSpeed(backgroundId,order) ;
		
		string[] fromColorStr = fromColorOrder.Split(';');
		
		if( fromColorStr.Length != 4 )
		{
			return;
		}
		string[] toColorStr = toColorOrder.Split(';');
		
		if( toColorStr.Length != 4 )
		{
			return;
		}
		// Each config colour is four semicolon-separated numbers on the 0-255 scale, converted to
		// 0-1. Any other count returns before the fade state changes.
		fromColor.r = float.Parse(fromColorStr[0])/255;
		fromColor.g = float.Parse(fromColorStr[1])/255;
		fromColor.b = float.Parse(fromColorStr[2])/255;
		fromColor.a = float.Parse(fromColorStr[3])/255;
		
		toColor.r = float.Parse(toColorStr[0])/255;
		toColor.g = float.Parse(toColorStr[1])/255;
		toColor.b = float.Parse(toColorStr[2])/255;
		toColor.a = float.Parse(toColorStr[3])/255;
		
		// Per-step increment per channel. Going from 0 to 255 red with speed 1 gives 1/50 = 0.02
		// per step. Alpha gets no step.
		r_value = (toColor.r - fromColor.r) / (speed/0.02f);
		g_value = (toColor.g - fromColor.g) / (speed/0.02f);
		b_value = (toColor.b - fromColor.b) / (speed/0.02f);
		
		curColor = fromColor;
		
		startChangeColor = true;
	}
	
	private void UpdateColor()
	{
		if( !startChangeColor )
		{
			return;	
		}
		
		// The fade stops once index reaches speed/0.02, which is about the 50th call for speed 1.
		// index is then reset for the next fade.
		index++;
		if( index >= speed/0.02f )
		{
		   index = 0;
		   startChangeColor = false;
		   return;
		}
		// Each step writes RenderSettings.ambientLight. The three-argument Color has alpha 1, so
		// the parsed alphas have no effect here.
		curColor = new Color( (curColor.r + r_value) , (curColor.g + g_value) ,(curColor.b + b_value)  );
		RenderSettings.ambientLight = curColor;
	}
	
	//Obj Color Mesh的颜色变化 从到某个颜色的变化，order（100） 是periece的iD
	private void StartChangeObjectColor(string order)
	{
		GameObject objColor = GetObjectColor(order);
		if( objColor == null )
		{
			return;	
		}
		// Object names are read as four underscore-separated parts, e.g. x_objcolor_128_2. Part 2
		// is the target brightness on 0-255 and part 3 the duration in seconds. Any other part
		// count does nothing.
		string objName = objColor.name;
		string[] ColorOrder =  objName.Split('_');
		if( ColorOrder.Length != 4 )
		{
			return;	
		}
		
		float toColor = float.Parse(ColorOrder[2]);
		float duration = float.Parse(ColorOrder[3]);
		
		DoChangeColor(1f,toColor/255,duration,objColor);
	}
	private void DelChangeObjectColor(string order)
	{
		GameObject objColor = GetObjectColor(order);
		if( objColor == null )
		{
			return;	
		}
		string objName = objColor.name;
		string[] ColorOrder =  objName.Split('_');
		if( ColorOrder.Length != 4 )
		{
			return;	
		}
		
		float toColor = float.Parse(ColorOrder[2]);
		float duration = float.Parse(ColorOrder[3]);
		
		DoChangeColor(toColor/255,1f,duration,objColor);
	}
	private void DoChangeColor(float from,float to,float time,GameObject objColor)
	{
		// Starts one coroutine per material. Renderer.materials returns this renderer's own
		// material instances.
		foreach( Material material in objColor.renderer.materials )
		{
			StartCoroutine(ChangeObjectColor(material,from,to,time));
		}
	}
	
	private System.Collections.IEnumerator  ChangeObjectColor(Material mat,float from,float to,float time)
	{
		// Fixed step every 0.02 s. Going from 1 to 0.5 over 1 s gives about 50 steps of -0.01
		// each.
		float value = to - from;
		float valueTimes = time / 0.02f; 
		float element = value/valueTimes;
		
		// Starts from a grey of value from with alpha 1.
		mat.color = new Color(from,from,from) ;
		
		for(int i=0;i<valueTimes;i++)
		{
			yield return new WaitForSeconds(0.02f);
			// Adds to the material's current channels instead of recomputing from from. A second
			// fade running on the same material would therefore add its steps on top.
			mat.color = new Color(mat.color.r + element,mat.color.g + element,mat.color.b + element);
		}
	}
	
	/// <summary>
	/// The order argument plays no part in the match. The first list object whose second underscore
	/// part is objcolor is returned.
	/// </summary>
	private GameObject  GetObjectColor(string order)
	{
		for(int i=0;i<m_particleList.Count;++i)
		{
			GameObject objColor = (GameObject)m_particleList[i];
			string[] eventOrder = objColor.name.Split('_');
			if( eventOrder.Length < 2 )
			{
			  continue;	
			}
			if(  eventOrder[1] == "objcolor" )
			{
				return objColor;
			}
			
		}
		return null;
	}
#endregion
	
	private void ProObjColor(bool isShow,float from,float to,float duration)
	{
		for(int i=0;i<m_objColorNames.Length;i++)
		{
			// Transform.Find also accepts slash paths below m_sceneObject, and names that are not
			// found are skipped. The fade direction comes only from from and to, e.g. from 255 to
			// 128 fades from 1 to about 0.5.
			Transform trans = m_sceneObject.transform.Find(m_objColorNames[i].ToString());
			
			if( trans == null )
			{
			  continue;
			}
			if( isShow )
			{
			  StartCoroutine(ChangeObjectColor(trans.gameObject.renderer.material,from/255,to/255,duration));
			}else
			{
			  StartCoroutine(ChangeObjectColor(trans.gameObject.renderer.material,from/255,to/255,duration));
			}
		}
	}
}
