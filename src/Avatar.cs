/*
 * Builds a character from an avatar config and dresses it one asset at a time. LoadAvatar creates
 * a root scene object holding a skeleton instance, or an empty body if the config names no
 * skeleton. UseAvatar then applies each asset ID to a model, branching on its part type: material,
 * effect or decoration, skinned or rigid mesh, and base or overlay texture. The class shares state
 * across calls: assetsList keeps one entry per part name, materialList holds every material the
 * avatar creates so Release can destroy it, and the female leg fields carry texture and material
 * names between the leg and body-down assets. All resources load through NewObject, which on a
 * miss can fall back once to the part's default asset by calling UseAvatar again with isFirst
 * false.
 */
using UnityEngine;
using System;
using System.Collections;
using Object = UnityEngine.Object;


public class Avatar : MonoBehaviour {
    #region private field
    /// <summary>
    /// Part name of the lower-body mesh; applying it stores its legTex and rebuilds the material on
    /// the leg mesh if one is present.
    /// </summary>
    private const string FEMALE_BODYDOWN_NUDE = "Nude_F_bodyDown_01";
    /// <summary>
    /// Part name of the leg; a material asset for it stores its tex and mat names, which
    /// CreateLegMaterial reads.
    /// </summary>
    private const string FEMALE_LEG_NUDE = "Nude_F_Leg_01";
    private int curEmotionIndex = 0;
    /// <summary>
    /// Material that basetex assets give a new main texture; SetNewPartMaterial assigns it to the
    /// sub-mesh named by baseTex.subMesh.
    /// </summary>
    private Material skinMaterial;
    /// <summary>
    /// Holds the second load of the base texture made while applying a basetex asset.
    /// </summary>
    private Texture2D skinTexture;
    /// <summary>
    /// Leg texture and material names from the last FEMALE_LEG_NUDE material asset; they are kept
    /// so a later body-down asset can rebuild the leg material. An empty value means none has been
    /// set.
    /// </summary>
    private string femaleLegTex = string.Empty;
    /// <summary>
    /// Decal texture name taken from the last FEMALE_BODYDOWN_NUDE asset's legTex;
    /// CreateLegMaterial puts it in the _DecalTex slot.
    /// </summary>
    private string femaleLegTex2 = string.Empty;
    private string femaleLegMat = string.Empty;
    /// <summary>
    /// Pixel widths of the label box and the arrow buttons drawn by AddCategory.
    /// </summary>
    private const int typeWidth = 80;
    private const int buttonWidth = 20;
    private const float fadeLength = 0.6f;
    #endregion
    #region public field
    /// <summary>
    /// Holds one UsedAsset per part name, updated in place when another asset replaces that part; a
    /// basetex change walks it to re-apply every tex asset.
    /// </summary>
    public ArrayList assetsList = new ArrayList();
    /// <summary>
    /// Set by LoadAvatar and cleared by Release.
    /// </summary>
    public AvatarConfig.Avatar avatarConfig = null;
    /// <summary>
    /// Skeleton instance, or an empty body object, created by LoadAvatar; pfx_ children of skinned
    /// parts are reparented onto its bones.
    /// </summary>
    private GameObject bodyObject = null;
    /// <summary>
    /// Root object returned by LoadAvatar, with bodyObject as its child; Release destroys it, which
    /// also removes the body.
    /// </summary>
    private GameObject sceneObject = null;
    /// <summary>
    /// Records which asset is currently on a part; pfxList keeps the pfx_ objects moved onto body
    /// bones so they can be destroyed when the part changes.
    /// </summary>
    public class UsedAsset
    {
        public string partName;
        public string partType;
        public int assetID;
        public ArrayList pfxList = new ArrayList();
    }

    public enum enAvatarPart
    {
        EMBOITEMENT = 0,
        HEAD = 1,
        BODY = 2,
        LEG = 3,
        FOOT = 4,
        CANE = 5,
        WING = 6,
    }

    #endregion
    #region private member
    /// <summary>
    /// Every material built by CreateMaterial or CreateLegMaterial is added here; Release destroys
    /// each one and FindMaterial searches it by name.
    /// </summary>
    private ArrayList materialList = new ArrayList();
    private ArrayList emotionTypes = null;
    /// <summary>
    /// SetNewPartMaterial compares its subMesh with each child's name to decide which renderer gets
    /// skinMaterial.
    /// </summary>
    private AvatarConfig.Part baseTex = null;
    #endregion

    private void Start()
    {
    }

    /// <summary>
    /// Builds a fresh avatar root and returns it, or returns null when the config is missing, the
    /// skeleton fails to load or the config lists no parts. Parts are not applied here; callers
    /// apply them one by one with UseAvatar.
    /// </summary>
    public GameObject LoadAvatar(string configFile, string animCofig, byte sex)
    {
        // Release runs first so materials and the scene object from an earlier load are destroyed
        // before their fields are overwritten.
        Release();
        //load avatar config
        avatarConfig = AvatarConfig.LoadConfig(configFile);
        if (avatarConfig == null)
        {
            Debug.LogError(" Can't find the config for avatar :  " + configFile);
            return null;
        }
        //skeleton
        if (avatarConfig.skeleton != string.Empty)
        {
            // The prefab always comes from Characters/Role; the config's skeleton string is used
            // only as the instance name and in the error message.
            bodyObject = Instantiate(ResManager.Load("Characters/Role")) as GameObject;//skeleton
            if (bodyObject == null)
            {
                Debug.LogError("Can't find skeleton : " + avatarConfig.skeleton);
                return null;
            }
            bodyObject.name = avatarConfig.skeleton;
        }
        else {
            //character only body
            bodyObject = new GameObject(avatarConfig.characterName);
        }
        // Without a skeleton, the body and the scene root both take the character name.
        sceneObject = new GameObject(avatarConfig.characterName);
        // Puts the body under the scene root at local position zero.
        PutGameObjectToParent( ref sceneObject, ref bodyObject);
        // A config with no parts counts as a failed load.
        if (avatarConfig.partsList.Count == 0)
        {
            Debug.LogError("Can't find any part in config for avatar : " + avatarConfig.characterName);
            return null;
        }
        emotionTypes = avatarConfig.GetEmotionTypes();
        if (animCofig == string.Empty)
        {
            return sceneObject;
        }
        return sceneObject;
    }

    /// <summary>
    /// Returns the avatar to an unloaded state: clears the config and baseTex references, empties
    /// the emotion list, destroys every owned material and destroys the scene root. assetsList and
    /// the female leg fields keep their values.
    /// </summary>
    public void Release()
    {
        avatarConfig = null;
        baseTex = null;
        if(emotionTypes != null)
        {
            emotionTypes.Clear();
        }
        // Only materialList records these materials, so they are destroyed here before the list is
        // emptied.
        foreach (Material m in materialList)
        {
            Destroy(m);
        }
        materialList.Clear();
        Destroy(sceneObject);
        sceneObject = null;
    }

    /// <summary>
    /// Applies the asset with assetID to model, choosing the branch by its part's type. modelParent
    /// supplies the layer for new parts and is passed on to the loaders. isFirst allows one
    /// fallback to part.defaultId when a resource is missing. Returns false on a missing resource
    /// or bone, or on mismatched effect lists. Returns true otherwise, including for part types no
    /// branch handles.
    /// </summary>
    public bool UseAvatar( int assetID, GameObject modelParent, GameObject model, bool isFirst=true)
    {
        AvatarConfig.Part part;
        AvatarConfig.Asset asset;
        // An unknown ID leaves part or asset null, and the method returns false before any state
        // changes.
        AvatarConfig.GetPartAsset(assetID, out part, out asset);
        if(part == null  || asset == null)
        {
            return false;
        }
        //User asset
        bool isFind = false;
        UsedAsset useAsset = null;
        // Each part name has at most one entry. A matching entry takes the new ID, and its old pfx
        // objects are destroyed because they belonged to the previous mesh.
        foreach (UsedAsset uas in assetsList)
        {
            if(uas.partName == part.name)
            {
                useAsset = uas;
                uas.assetID = assetID;
                isFind = true;
                foreach (GameObject pfx in uas.pfxList)
                {
                    Destroy(pfx);
                }
                break;
            }
        }
        if(!isFind)
        {
            useAsset = new UsedAsset();
            useAsset.partType = part.type;
            useAsset.assetID = assetID;
            useAsset.partName = part.name;
            assetsList.Add(useAsset);
        }


        string resName = asset.resName;

        // A material part only acts on the female leg. The asset's tex and mat names are stored,
        // then every skinned renderer under the leg sub-mesh gets a material built from them; an
        // empty mat assigns null.
        if (part.type == "material")
        {
            if (part.name == FEMALE_LEG_NUDE)
            {
                femaleLegTex = asset.tex;
                femaleLegMat = asset.mat;

                // If the leg mesh isn't on the model, the asset stays recorded in assetsList but
                // false is returned.
                GameObject subMesh = FindChildGameObject(ref model, part.name);
                if (subMesh == null)
                    return false;

                Component[] mesh = subMesh.GetComponentsInChildren(typeof(SkinnedMeshRenderer));
                foreach (SkinnedMeshRenderer smr in mesh)
                {
                    Material mat = null;
                    if (femaleLegMat != string.Empty)
                    {
                        mat = CreateLegMaterial(part, modelParent, model,isFirst);
                        if (null == mat)
                        {
                            return false;
                        }
                    }
                    smr.renderer.material = mat;
                }
            }
        }
        else if (part.type == "effect" || part.type == "decoration")
        {
            // Bones, offsets and orientations are semicolon lists matched by position. For
            // example, bone "a;b" with offset "0,1,0;0,0,0" puts copy 0 on bone a at (0,1,0) and
            // copy 1 on bone b at the origin.
            string[] boneList = part.bone.Split(new char[] { ';' });
            string[] offsetList = asset.offset.Split(new char[] { ';' });
            string[] orientationList = asset.orientation.Split(new char[] { ';' });

            if (boneList.Length != 0)
            {
                for (int i = 0; i < boneList.Length; i++)
                {
                    //remove old first!
                    GameObject oldObj = FindChildGameObject(ref model, part.name + i);
                    Object.DestroyImmediate(oldObj);

                    //attach effect
                    GameObject newObject = null;
                    if (part.type == "effect")
                    {
                        // Effect parts load from the particle folder and decoration parts from the
                        // decoration folder; on a miss NewObject may already have applied the
                        // default asset.
                        newObject = NewObject<GameObject>("Effect/Particles/" + resName, part.defaultId, modelParent, model, isFirst);
                        if (null == newObject)
                        {
                            Debug.LogWarning("Can't Find " + resName);
                            return false;
                        }
                    }
                    else if (part.type == "decoration")
                    {
                        newObject = NewObject<GameObject>("Characters/Decoration/" + resName, part.defaultId, modelParent, model, isFirst);
                        if (null == newObject)
                        {
                            Debug.LogWarning("Can't Find " + resName);
                            return false;
                        }
                    }
                    // A missing bone destroys the instance just created and stops; copies made for
                    // earlier indexes stay attached.
                    GameObject bone = FindChildGameObject(ref model, boneList[i]);
                    if (bone == null)
                    {
                        Debug.Log("Not specify the bone for avatar  part: " + part.name + " ");
                        Destroy(newObject);
                        return false;
                    }
                    PutGameObjectToParent(ref bone, ref newObject);
                    newObject.name = part.name + i;

                    // An offset applies only if the offset list has as many entries as there are
                    // bones and the entry has exactly three comma-separated values. Otherwise the
                    // instance stays at the bone origin set by PutGameObjectToParent. float.Parse
                    // throws on text that isn't a number.
                    if (boneList.Length == offsetList.Length)
                    {
                        string[] sPos = offsetList[i].Split(new char[] { ',' });
                        if (sPos.Length == 3)
                        {
                            float x = float.Parse(sPos[0]);
                            float y = float.Parse(sPos[1]);
                            float z = float.Parse(sPos[2]);
                            newObject.transform.localPosition = new Vector3(x, y, z);
                        }
                    }

                    // Orientation follows the same rules as offset, giving local Euler angles in
                    // degrees.
                    if (boneList.Length == orientationList.Length)
                    {
                        string[] sPos = orientationList[i].Split(new char[] { ',' });
                        if (sPos.Length == 3)
                        {
                            float x = float.Parse(sPos[0]);
                            float y = float.Parse(sPos[1]);
                            float z = float.Parse(sPos[2]);
                            newObject.transform.localEulerAngles = new Vector3(x, y, z);
                        }
                    }

                    AdjustShader.adjust(newObject);


                    // Limits skinning on the first skinned renderer found to two bone influences
                    // per vertex.
                    SkinnedMeshRenderer smr = newObject.GetComponentInChildren<SkinnedMeshRenderer>();
                    if (smr != null)
                    {
                        smr.quality = SkinQuality.Bone2;
                    }
                }
            }
        }
        else if (part.type == "skinnedmesh" || part.type == "mesh")
        {
            // Removes particles left by this part's previous asset. Their names are the part name
            // plus 0, 1, 2 and so on, and the loop stops at the first missing index.
            int oldIndex = 0;
            while (true)
            {
                GameObject oldObj = FindChildGameObject(ref model, GetResEffectsName(part.name, oldIndex));
                if (oldObj == null)
                {
                    break;
                }
                Object.DestroyImmediate(oldObj);
                oldIndex++;
            }

            //shoe
            if (asset.effect != string.Empty &&
                asset.effectNude != string.Empty &&
                asset.effectOffset != string.Empty &&
                asset.effectOrientation != string.Empty)
            {
                // Particles attach only when all four effect fields are non-empty. Each field is a
                // semicolon list with empty entries dropped, and entry i gives the prefab, the
                // bone it sits on, its offset and its rotation.
                string[] effectList = asset.effect.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
                string[] effectNudeList = asset.effectNude.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
                string[] effectOffsetList = asset.effectOffset.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
                string[] effectOrientationList = asset.effectOrientation.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
                // A count mismatch returns false after the old particles have already been
                // removed.
                if(effectList.Length != effectNudeList.Length ||
                    effectList.Length != effectOffsetList.Length ||
                    effectList.Length != effectOrientationList.Length  )
                {
                    Debug.Log("effect num can't match.");
                    return false;
                }
                for (int i = 0; i < effectList.Length;i++)
                {
                    // NewParticle loads Effect/Particles/empty instead when the named prefab isn't
                    // found.
                    GameObject particle = NewParticle("Effect/Particles/clothes_Particles/" + effectList[i]);
                    // Named through GetResEffectsName so the cleanup loop above finds it the next
                    // time this part changes.
                    particle.name = GetResEffectsName(part.name, i);
                    GameObject oldBone = FindChildGameObject(ref model, effectNudeList[i]);
                    PutGameObjectToParent(ref oldBone, ref particle);
                    string[] sPos = effectOffsetList[i].Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                    if (sPos.Length == 3)
                    {
                        float x = float.Parse(sPos[0]);
                        float y = float.Parse(sPos[1]);
                        float z = float.Parse(sPos[2]);
                        particle.transform.localPosition = new Vector3(x, y, z);
                    }

                    string[] sOri = effectOrientationList[i].Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                    if (sOri.Length == 3)
                    {
                        float x = float.Parse(sOri[0]);
                        float y = float.Parse(sOri[1]);
                        float z = float.Parse(sOri[2]);
                        particle.transform.localEulerAngles = new Vector3(x, y, z);
                    }
                }
            }

            //for leg , will delete body down.
            if (part.name == GameDefine.GetGameText(GameDefine.GDTxt.TXT_0005) && asset.legID != string.Empty)
            {
                // When the part named by game text TXT_0005 has a legID, that leg asset is applied
                // first through a recursive call; its return value is not checked.
                UseAvatar(int.Parse(asset.legID), modelParent, model, true);
            }
            // The current sub-mesh with the part's name is destroyed at once, so name lookups from
            // here on find only the new one.
            GameObject mySubMesh = FindChildGameObject(ref model, part.name);
            Object.DestroyImmediate(mySubMesh);
            
            // On a missing prefab, NewObject may have applied the default asset already, but this
            // call still returns false.
            GameObject newPart = NewObject<GameObject>("Characters/Bodyparts/" + resName, part.defaultId, modelParent, model, isFirst);
            if (null == newPart)
            {
                Debug.LogWarning("Can't Find " + resName);
                return false;
            }
            SetGameObjectLayer(newPart, modelParent.layer);

            // Rigid mesh: the first Renderer in the prefab is moved onto part.bone and renamed to
            // the part name so a later change finds it. The rest of the prefab is destroyed,
            // unless the renderer sits on the prefab root itself.
            if (part.type == "mesh")
            {
                GameObject bone = FindChildGameObject(ref model, part.bone);
                if (bone == null)
                {
                    Debug.Log("Not specify the bone for avatar " + avatarConfig.characterName + " part: " + part.name + " ");
                    return false;
                }
                Renderer randerer = (Renderer)newPart.GetComponentInChildren(typeof(Renderer));
                GameObject rendererObj = randerer.gameObject;
                PutGameObjectToParent(ref bone, ref rendererObj);
                rendererObj.name = part.name;

                if (!SetNewPartMaterial(ref rendererObj, ref asset, ref part, modelParent, model, isFirst))
                {
                    return false;
                }
                if (rendererObj != newPart)
                {
                    Destroy(newPart);
                }
            }
            else
            {
                //for bodyDown
                if (part.name == FEMALE_BODYDOWN_NUDE)
                {
                    // Applying the body-down part stores its legTex as the leg decal name. It then
                    // rebuilds the material on an existing leg mesh from the stored leg names; if
                    // femaleLegMat is still empty, the leg renderers get null.
                    femaleLegTex2 = asset.legTex;
                    GameObject subMesh = FindChildGameObject(ref model, FEMALE_LEG_NUDE);
                    if (subMesh != null)
                    {
                        Component[] mesh = subMesh.GetComponentsInChildren(typeof(SkinnedMeshRenderer));
                        foreach (SkinnedMeshRenderer smr in mesh)
                        {
                            Material mat = null;
                            if (femaleLegMat != string.Empty)
                            {
                                mat = CreateLegMaterial(part, modelParent, model, isFirst);
                                if (null == mat)
                                {
                                    return false;
                                }
                            }
                            smr.renderer.material = mat;
                        }
                    }
                }


                // Skinned parts are rebuilt rather than kept. A container named after the part
                // goes under model, and each skinned renderer in the loaded prefab becomes a new
                // object that shares its mesh and settings, with its bones remapped onto model's
                // skeleton.
                Component[] smrList = newPart.GetComponentsInChildren(typeof(SkinnedMeshRenderer));
                GameObject goList = new GameObject(part.name);
                PutGameObjectToParent(ref model, ref goList);
                foreach (SkinnedMeshRenderer smr in smrList)
                {
                    // Each new object is named after its mesh.
                    GameObject go = new GameObject(smr.sharedMesh.name);
                    PutGameObjectToParent(ref goList, ref go);
                    // Parts named by game texts TXT_0026 or TXT_0027 record the new object as
                    // faceObj; if the part has several renderers, the last one is kept.
                    if (part.name == GameDefine.GetGameText(GameDefine.GDTxt.TXT_0026) 
                        || part.name == GameDefine.GetGameText(GameDefine.GDTxt.TXT_0027))
                    {
                        m_faceObj = go;
                    }
                    go.AddComponent("SkinnedMeshRenderer");
                    SkinnedMeshRenderer smr1 = (SkinnedMeshRenderer)go.renderer;
                    smr1.sharedMesh = smr.sharedMesh;
                    smr1.quality = SkinQuality.Bone2;
                    smr1.skinNormals = smr.skinNormals;
                    smr1.updateWhenOffscreen = smr.updateWhenOffscreen;
                    // Bones are matched case-insensitively by name through FindBone; a name
                    // missing from model leaves a null entry in the array.
                    Transform[] bones = new Transform[smr.bones.Length];
                    for (int i = 0; i < smr.bones.Length; i++)
                    {
                        bones[i] = FindBone(ref model, smr.bones[i].name);                    
                    }
                    smr1.bones = bones;

                    // Materials are set only while baseTex is null. The leg part goes through
                    // CreateLegMaterial; other parts go through CreateMaterial when the asset
                    // names a material, and get null otherwise.
                    if (baseTex == null)
                    {
                        if (part.name == FEMALE_LEG_NUDE)
                        {
                            Material mat = null;
                            if (femaleLegMat != string.Empty)
                            {
                                mat = CreateLegMaterial(part, modelParent, model, isFirst);
                                if (null == mat)
                                {
                                    return false;
                                }
                            }
                            smr1.material = mat;
                        }else{
                            Material mat = null;
                            if (asset.mat != string.Empty)
                            {
                                mat = CreateMaterial(ref asset, ref part, modelParent, model, isFirst);
                                if (null == mat)
                                {
                                    return false;
                                }
                            }
                            smr1.material = mat;
                        }
                        // Reading material gives this renderer its own instance; a Custom/ shader
                        // on it is replaced by what Shader.Find returns for the same name.
                        if (smr1.sharedMaterial != null && smr1.material.shader.name.StartsWith("Custom/"))
                        {
                            smr1.material.shader = Shader.Find(smr1.material.shader.name);
                        }
                    }
                }

                SetGameObjectLayer(goList, modelParent.layer);

                //bind pfx children to body.
                Component[] transforms = newPart.GetComponentsInChildren(typeof(Transform));
                // Transforms whose names start with pfx_ (in any case) move onto the body bone
                // that has their current parent's name, keeping their local pose. They are
                // recorded in pfxList so the next asset for this part destroys them.
                foreach (Transform child in transforms)
                {
                    if (child.name.StartsWith("pfx_", StringComparison.OrdinalIgnoreCase))
                    {
                        Vector3 pos = child.localPosition;
                        Quaternion qua = child.localRotation;
                        child.parent = FindBone(ref bodyObject, child.parent.name);
                        child.localPosition = pos;
                        child.localRotation = qua;
                        useAsset.pfxList.Add(child.gameObject);
                    }
                }
                // The prefab is destroyed last; the rebuilt objects and the moved pfx children no
                // longer sit under it, so they survive.
                Object.Destroy(newPart);
            }
        }
        else if (part.type == "basetex" || part.type == "tex")
        {
            // Textures are not instantiated (see NewObject), so setting the name changes the
            // object the loader returned.
            string texPath = "Characters/Textures/" + resName;
            Texture2D tex = NewObject<Texture2D>(texPath, part.defaultId, modelParent, model, isFirst) as Texture2D;
            if (null == tex)
            {
                Debug.LogWarning("Can't Find " + texPath);
                return false;
            }
            tex.name = resName;

            // A base texture becomes skinMaterial's main texture. Every recorded tex asset is then
            // re-applied with isFirst true, so overlays follow the new base.
            if (part.type == "basetex")
            {
                Texture2D skinTex = NewObject<Texture2D>(texPath, part.defaultId, modelParent, model, isFirst) as Texture2D;
                if (null == skinTex)
                {
                    Debug.LogWarning("Can't Find " + texPath);
                    return false;
                }
                //update body texture
                skinTexture = skinTex;
                skinMaterial.mainTexture = tex;
                tex.Apply();
                //update all texture used.
                foreach (UsedAsset uas in assetsList)
                {
                    if (uas.partType == "tex")
                    {
                        UseAvatar(uas.assetID, modelParent, model, true);
                    }
                }
            }
            else//here we suppose the texture has a uv mapping to skin
            {
                // A tex asset only checks that the skin material already has a main texture and
                // changes nothing else.
                if (skinMaterial.mainTexture == null)
                {
                    Debug.Log("Has no texture for skin material: " + baseTex.skinMat + " for avatar: " + avatarConfig.characterName);
                    return false;
                }
            }
        }
        return true;
    }

    /// <summary>
    /// Finds a material in materialList by name, ignoring case, and returns null when none matches.
    /// </summary>
    private Material FindMaterial( string name)
    {
        foreach (Material mat1 in materialList)
        {
            if (mat1.name.ToLower() == name.ToLower())
            {
                return mat1;
            }
        }
        return null;
    }

    /// <summary>
    /// Loads and instantiates the asset's material and renames it to the asset's mat name so
    /// FindMaterial can match it. It is added to materialList for Release before its textures load.
    /// It then sets optional main, eye (_DecalTex) and mouth (_DecalTex2) textures and records the
    /// eye and mouth textures as defaultEyes and defaultMouth. Any missing texture returns null.
    /// </summary>
    private Material CreateMaterial(ref AvatarConfig.Asset assetConfig, ref AvatarConfig.Part partConfig, GameObject modelParent, GameObject model, bool isFirst)
    {
        Material mat = null;
        FindMaterial(assetConfig.mat);
        if (mat == null )
        {
            //creat new mat
            mat = NewObject<Material>("Characters/Bodyparts/Materials/" + assetConfig.mat, partConfig.defaultId, modelParent, model, isFirst) as Material;
            if (null == mat)
            {
                Debug.LogWarning("Can't Find " + assetConfig.mat);
                return null;
            }
            mat.name = assetConfig.mat;
            // A Custom/ shader is replaced by what Shader.Find returns for the same name.
            if (mat.shader.name.StartsWith("Custom/"))
            {
                mat.shader = Shader.Find(mat.shader.name);
            }
            materialList.Add(mat);
        }
        if (mat != null)
        {
            if (assetConfig.tex != string.Empty)
            {
                Texture2D texMain = NewObject<Texture2D>("Characters/Bodyparts/Textures/" + assetConfig.tex, partConfig.defaultId, modelParent, model, isFirst) as Texture2D;
                if (null == texMain)
                {
                    Debug.LogWarning(assetConfig.tex);
                    return null;
                }
                mat.mainTexture = texMain;
            }
            if (assetConfig.texEyes != string.Empty)
            {
                Texture2D texEyes = NewObject<Texture2D>("Characters/Bodyparts/Textures/face/Eyes/" + assetConfig.texEyes, partConfig.defaultId, modelParent, model, isFirst) as Texture2D;
                if (null == texEyes)
                {
                    Debug.LogWarning("Can't Find " + assetConfig.texEyes);
                    return null;
                }
                mat.SetTexture("_DecalTex", texEyes);
                m_defaultEyes = texEyes;
            }
            if (assetConfig.texMouth != string.Empty)
            {
                Texture2D texMouth = NewObject<Texture2D>("Characters/Bodyparts/Textures/face/Mouth/" + assetConfig.texMouth, partConfig.defaultId, modelParent, model, isFirst) as Texture2D;
                if (null == texMouth)
                {
                    Debug.LogWarning("Can't Find " + assetConfig.texMouth);
                    return null;
                }
                mat.SetTexture("_DecalTex2", texMouth);
                m_defaultMouth = texMouth;
            }
            // The material and its main texture survive scene loads; Release still destroys the
            // material explicitly.
            DontDestroyOnLoad(mat);
            DontDestroyOnLoad(mat.mainTexture);
        }
        return mat;
    }
    /// <summary>
    /// Follows the same loading steps as CreateMaterial, driven by the stored femaleLegMat,
    /// femaleLegTex and femaleLegTex2 fields rather than an asset, so either the leg asset or the
    /// body-down asset can rebuild it. femaleLegTex2 goes into _DecalTex. It does not call
    /// DontDestroyOnLoad or record eye and mouth defaults.
    /// </summary>
    private Material CreateLegMaterial(AvatarConfig.Part partConfig, GameObject modelParent, GameObject model, bool isFirst)
    {
        Material mat = null;
        FindMaterial(femaleLegMat);
        if (mat == null )
        {
            //creat new mat
            mat = NewObject<Material>("Characters/Bodyparts/Materials/" + femaleLegMat, partConfig.defaultId, modelParent, model, isFirst) as Material;
            if (null == mat)
            {
                Debug.LogWarning("Can't Find " + femaleLegMat);
                return null;
            }
            mat.name = femaleLegMat;
            if (mat.shader.name.StartsWith("Custom/"))
            {
                mat.shader = Shader.Find(mat.shader.name);
            }
            materialList.Add(mat);
        }
        if (mat != null)
        {
            if (femaleLegTex != string.Empty)
            {
                Texture2D texMain = NewObject<Texture2D>("Characters/Bodyparts/Textures/" + femaleLegTex, partConfig.defaultId, modelParent, model, isFirst) as Texture2D;
                if (null == texMain)
                {
                    Debug.LogWarning("Can't Find " + femaleLegTex);
                    return null;
                }
                mat.mainTexture = texMain;
            }
            if (femaleLegTex2 != string.Empty)
            {
                Texture2D texDecal = NewObject<Texture2D>("Characters/Bodyparts/Textures/" + femaleLegTex2, partConfig.defaultId, modelParent, model, isFirst) as Texture2D;
                if (null == texDecal)
                {
                    Debug.LogWarning("Can't Find " + femaleLegTex2);
                    return null;
                }
                mat.SetTexture("_DecalTex", texDecal);
            }
        }
        return mat;
    }

    /// <summary>
    /// Builds the asset's material (null if the asset names none), then visits each transform under
    /// newPart. The object named baseTex.subMesh gets skinMaterial and every other object gets the
    /// built material. GetComponentInChildren also searches descendants, so an object with no
    /// renderer of its own passes on a child's renderer. That renderer can be set more than once,
    /// and its own later visit decides the result.
    /// </summary>
    private bool SetNewPartMaterial(ref GameObject newPart, ref AvatarConfig.Asset assetConfig, ref AvatarConfig.Part partConfig, GameObject modelParent, GameObject model, bool isFirst)
    {
        Material mat = null;
        if (assetConfig.mat != string.Empty)
        {
            mat = CreateMaterial(ref assetConfig, ref partConfig, modelParent, model, isFirst);
            if (null == mat)
            {
                return false;
            }
        }
        Component[] transforms = newPart.GetComponentsInChildren(typeof(Transform));
        foreach (Transform child in transforms)
        {
            GameObject cObj = child.gameObject;
            Renderer renderer = (Renderer)cObj.GetComponentInChildren(typeof(Renderer));
            if (renderer == null)
            {
                continue;
            }
            if (cObj.name == baseTex.subMesh)
            {
                renderer.material = skinMaterial;
            }
            else
            {
                renderer.material = mat;
            }
        }
        return true;
    }

    public void ChangeAvatarByID(int id)
    {
    }

    public void ChangeAvatarByPart(enAvatarPart part)
    {
    }

    private void ChangeMesh(GameObject part)
    {
    }

    private void ChangeTexture(GameObject part)
    {
    }

    /// <summary>
    /// Draws one IMGUI row: a label box between "&lt;" and "&gt;" buttons, which call ChangeElement
    /// with next false or true. GUILayout calls must run inside OnGUI.
    /// </summary>
    private void AddCategory(string category, string displayName, string anim)
    {
        GUILayout.BeginHorizontal();
        if (GUILayout.Button("<", GUILayout.Width(buttonWidth)))
        {
            ChangeElement(category, false, anim);
        }
        GUILayout.Box(displayName, GUILayout.Width(typeWidth));
        if (GUILayout.Button(">", GUILayout.Width(buttonWidth)))
        {
            ChangeElement(category, true, anim);
        }
        GUILayout.EndHorizontal();
    }
    private void ChangeElement(string category, bool next, string anim)
    {
    }
    /// <summary>
    /// Parents child under parent and sets child's local position to zero; local rotation and scale
    /// are left as Unity sets them when reparenting. Parent's world position and rotation are saved
    /// and written back around the change. Neither ref parameter is reassigned.
    /// </summary>
    public void PutGameObjectToParent(ref GameObject parent, ref GameObject child)
    {
        Vector3 oldPos = parent.transform.position;
        Quaternion oldQuat = parent.transform.rotation;
        child.transform.parent = parent.transform;
        parent.transform.position = oldPos;
        parent.transform.rotation = oldQuat;
        child.transform.localPosition = new Vector3(0, 0, 0);
    }
    public void SetGameObjectLayer(GameObject obj, int layer)
    {
        // The true argument includes inactive descendants, so hidden children get the layer too.
        Component[] bones = obj.GetComponentsInChildren(typeof(Transform),true);
        foreach (Component bone in bones)
        {
            bone.gameObject.layer = layer;
        }
    }
    #region private member
    /// <summary>
    /// Case-insensitive search of parent and all its descendants, including inactive ones,
    /// returning the first match in GetComponentsInChildren order. An empty name returns parent's
    /// own transform, and no match returns null.
    /// </summary>
    public Transform FindBone(ref GameObject parent, string name)
    {
        if (name == string.Empty)
            return parent.transform;
        Component[] bones = parent.GetComponentsInChildren(typeof(Transform), true);
        foreach (Component bone in bones)
        {
            if (bone.name.ToLower() == name.ToLower())
            {
                return (Transform)bone;
            }
        }
        return null;
    }

    /// <summary>
    /// Set by UseAvatar when a face part is rebuilt.
    /// </summary>
    private GameObject m_faceObj = null;
    public GameObject faceObj { get { return m_faceObj; } }
    /// <summary>
    /// The last mouth and eye textures loaded by CreateMaterial.
    /// </summary>
    private Texture2D m_defaultMouth = null;
    public Texture2D defaultMouth { get { return m_defaultMouth; } }
    private Texture2D m_defaultEyes = null;
    public Texture2D defaultEyes { get { return m_defaultEyes; } }

    /// <summary>
    /// Overload for callers that hold the parent in a value they can't pass by ref.
    /// </summary>
    public GameObject FindChildGameObject(GameObject parent, string name)
    {
        return FindChildGameObject(ref parent, name);
    }
    /// <summary>
    /// Same search rules as FindBone but returns the GameObject; the target name is lowercased
    /// once, outside the loop.
    /// </summary>
    public GameObject FindChildGameObject(ref GameObject parent, string name)
    {
        if (name == string.Empty)
            return parent;
        string l_name = name.ToLower();
        Component[] bones = parent.GetComponentsInChildren(typeof(Transform),true);
        foreach (Component bone in bones)
        {
            if (bone.gameObject.name.ToLower() == l_name)
            {
                return bone.gameObject;
            }
        }
        return null;
    }

    /// <summary>
    /// Builds particle names from a part name and an index, for example ("shoe", 2) gives "shoe2".
    /// </summary>
    public string GetResEffectsName(string nude, int index)
    {
        return nude + index;
    }

    public ArrayList m_CharAvatarID = new ArrayList();

    /// <summary>
    /// An empty path returns null. A missing resource is replaced by Effect/Particles/empty, and
    /// the result is always instantiated.
    /// </summary>
    public GameObject NewParticle(string resfile)
    {
        if (resfile == string.Empty)
        {
            return null;
        }
        Object o = ResManager.Load(resfile);
        if (null == o)
        {
            o = ResManager.Load("Effect/Particles/empty");
        }
        return Instantiate(o) as GameObject;
    }

    /// <summary>
    /// Loads resfile through ResManager. On a miss with isFirst true it applies the part's default
    /// asset through UseAvatar(defaultId, ..., false) and still returns null. With isFirst false it
    /// logs an error instead, so a missing default cannot recurse without end.
    /// </summary>
    public T NewObject<T>(string resfile, int defaultId, GameObject modelParent, GameObject model, bool isFirst) where T : Object
    {
        if (resfile == string.Empty)
        {
            return null;
        }
        Object o = ResManager.Load(resfile);
        if (null == o)
        {
            if (isFirst)
            {
                UseAvatar(defaultId, modelParent, model, false);
            }
            else
            {
                Debug.LogError("Invoke loop " + resfile + "[id=" + defaultId + "]");
            }
            return null;
        }
        //if the resource is texture,there is no need to instantiate
        if (typeof(T).ToString().Contains("Texture"))
        {
            // Any type whose name contains "Texture" is returned as loaded; every other type is
            // instantiated, so the caller gets its own copy.
            return (T)o;
        }
        return Instantiate(o) as T;
    }
    #endregion
}
