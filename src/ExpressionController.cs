using UnityEngine;
using System.Collections.Generic;
using System;

public class ExpressionController : MonoBehaviour {
	
	
    private enum PartType // your custom enumeration
    {
        EYES,
        MOUTH,
    };
	
    private const int MALE_CLOSE_EYES  = 15;
    private const int FEMALE_CLOSE_EYES = 8;
    public class Expression
    {
        public float startTime;
        public int type;
        public float length;
    }

    public class AnimExpression
    {
        public List<Expression> eyesList = new List<Expression>();
        public List<Expression> mouthList = new List<Expression>();
    }

    public ExpressionController()
    {
        isDefaultEyesUpdate = true;

        List<float> eyesRandom = new List<float>();
        eyesRandom.Add(1.9f);
        eyesRandom.Add(2.5f);
        eyesRandom.Add(2.7f);
        eyesRandom.Add(4f);
        eyesRandomList = eyesRandom;
        nextUpdateTime = 1.5f;
    }

    private Avatar avatar;
    private Animation anim;
    private byte sex;


    private bool isAutoChange;
    private bool isDefaultEyesUpdate;
    private bool isAnimUpdate;

    private static Dictionary<int, Texture2D> eyesList = new Dictionary<int, Texture2D>();
    private static Dictionary<int, Texture2D> mouthList = new Dictionary<int, Texture2D>();
    private static Dictionary<string, AnimExpression> animExpressList = new Dictionary<string, AnimExpression>();

    private static List<Expression> MusicMouthList = new List<Expression>();
    private static List<Expression> MusicEyesList = new List<Expression>();

    private List<float> eyesRandomList;

    private float eyesUpdateTime;
    private float nextUpdateTime;

    private string curAnimeName;
    private int curEyesId;
    private int curMouthId;
    private int curIndex;
    private int curEyesIndex;

    public AudioSource audioSrc;


    /// <summary>
    /// Add Expression Component
    /// </summary>
    public static ExpressionController AddExpCtrl(GameObject obj, byte sex,AudioSource audioSrc=null)
    {
        if (obj.GetComponent<ExpressionController>() == null)
        {
            ExpressionController ctrl = obj.AddComponent<ExpressionController>();
            ctrl.sex = sex;
            ctrl.avatar = obj.GetComponent<Avatar>();
            ctrl.anim = obj.GetComponentInChildren<Animation>();
            ctrl.SetAudioSrc(audioSrc);
            return ctrl;
        }
        Debug.Log("Exception : One ExpressionController Exists!!");
        return obj.GetComponent<ExpressionController>();
    }

    void Awake()
    {
        if (eyesList.Count == 0 || mouthList.Count == 0)
        {
            LoadExpressionRes();
        }
    }

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        //need init avatar
        if (this.avatar.faceObj == null)
            return;

        if (AnimationUpdate())
            return;

        UpdateEyes();

        UpdateMouth();
    }

    /// <summary>
    /// Play Animation And Expression
    /// </summary>
    private bool AnimationUpdate()
    {
        bool isAnim = false;

        //default update
        foreach (string key in animExpressList.Keys)
        {
            if (!anim.IsPlaying(key))
                continue;

            isAnim = true;
            float time = anim[key].time;

            time = time - Mathf.FloorToInt(time / anim[key].length) * anim[key].length;

            AnimExpression animExpress = animExpressList[key];

            //update eyes
            for (int i = 0; i < animExpress.eyesList.Count; i++)
            {
                Expression expression = animExpress.eyesList[i];
                if (expression.startTime < time && expression.startTime + expression.length > time)
                {
                    ChangeEyes(expression.type);
                    break;
                }

                if (i == animExpress.eyesList.Count - 1)
                {
                    RecoverEyes();
                }
            }

            //update mouth
            for (int i = 0; i < animExpress.mouthList.Count; i++)
            {
                Expression expression = animExpress.mouthList[i];
                if (expression.startTime < time && expression.startTime + expression.length > time)
                {
                    ChangeMouth(expression.type);
                    break;
                }

                if (i == animExpress.mouthList.Count - 1)
                {

                    RecoverMouth();
                }
            }
        }



        if (this.isAnimUpdate && !isAnim)
        {
            RecoverEyes();
            RecoverMouth();
        }

        this.isAnimUpdate = isAnim;

        return this.isAnimUpdate;
    }


    private void UpdateEyes()
    {
        if (isDefaultEyesUpdate)
        {
            DefaultUpdateEyes();
        }
        if (!isAutoChange || MusicEyesList.Count == 0)
            return;

        //if find audio component
        if (audioSrc)
        {
            if (curEyesIndex < MusicEyesList.Count && audioSrc.time >= MusicEyesList[curEyesIndex].startTime)
            {
                isDefaultEyesUpdate = false;
                ChangeEyes(MusicEyesList[curEyesIndex].type);
                if (curEyesIndex + 1 == MusicEyesList.Count || MusicEyesList[curEyesIndex + 1].startTime - MusicEyesList[curEyesIndex].startTime > MusicEyesList[curEyesIndex].length)
                {
                    Invoke("RecoverEyes", MusicEyesList[curEyesIndex].length);
                }
                curEyesIndex++;
            }
        }
        else if (uTimer.instance && curEyesIndex < MusicEyesList.Count && uTimer.instance.timer >= MusicEyesList[curEyesIndex].startTime)
        {
            isDefaultEyesUpdate = false;
            ChangeEyes(MusicEyesList[curEyesIndex].type);
            if (curEyesIndex + 1 == MusicEyesList.Count || MusicEyesList[curEyesIndex + 1].startTime - MusicEyesList[curEyesIndex].startTime > MusicEyesList[curEyesIndex].length)
            {
                Invoke("RecoverEyes", MusicEyesList[curEyesIndex].length);
            }
            curEyesIndex++;
        }

    }
    
    private void DefaultUpdateEyes() {
        eyesUpdateTime += Time.deltaTime;
        if (eyesUpdateTime > nextUpdateTime)
        {
            eyesUpdateTime = 0;

            if (sex == (byte)0)
                ChangeEyes(MALE_CLOSE_EYES);
            else
                ChangeEyes(FEMALE_CLOSE_EYES);

            Invoke("RecoverEyes", 0.15f);
            int randomID = UnityEngine.Random.Range(0, eyesRandomList.Count - 1);
            nextUpdateTime = eyesRandomList[randomID];
        }
    }

    private void UpdateMouth()
    {
        if (!isAutoChange || MusicMouthList.Count == 0)
            return;

        //if find audio component
        if (audioSrc)
        {
            if (curIndex < MusicMouthList.Count && audioSrc.time >= MusicMouthList[curIndex].startTime)
            {
                ChangeMouth(MusicMouthList[curIndex].type);
                if (curIndex + 1 == MusicMouthList.Count || MusicMouthList[curIndex + 1].startTime - MusicMouthList[curIndex].startTime > MusicMouthList[curIndex].length)
                {
                    Invoke("RecoverMouth", MusicMouthList[curIndex].length);
                }
                curIndex++;
            }
        }
        else if (uTimer.instance && curIndex < MusicMouthList.Count && uTimer.instance.timer >= MusicMouthList[curIndex].startTime)
        {
            ChangeMouth(MusicMouthList[curIndex].type);
            if (curIndex + 1 == MusicMouthList.Count || MusicMouthList[curIndex + 1].startTime - MusicMouthList[curIndex].startTime > MusicMouthList[curIndex].length)
            {
                Invoke("RecoverMouth", MusicMouthList[curIndex].length);
            }
            curIndex++;
        }
    }

    /// <summary>
    /// Set IsAutoChange
    /// </summary>
    public void SetAutoChange(bool isAutoChange)
    {
        if (this.isAutoChange == isAutoChange)
            return;

        this.isAutoChange = isAutoChange;
        ResetCurIndex();

        if (!isAutoChange)
            RecoverMouth();
    }

    /// <summary>
    /// Change Mouth
    /// </summary>
    private void ChangeMouth(int type)
    {
        if (avatar && curMouthId != type)
        {
            curMouthId = type;
            avatar.faceObj.GetComponent<SkinnedMeshRenderer>().renderer.material.SetTexture("_DecalTex2", mouthList[type]);
        }
    }

    /// <summary>
    /// Recover Mouth
    /// </summary>
    private void RecoverMouth()
    {
        curMouthId = -1;
        if (avatar)
        {
            avatar.faceObj.GetComponent<SkinnedMeshRenderer>().renderer.material.SetTexture("_DecalTex2", avatar.defaultMouth);
        }
    }

    /// <summary>
    /// Change Eyes
    /// </summary>
    private void ChangeEyes(int type)
    {
        if (avatar && curEyesId != type)
        {

            curEyesId = type;            
            avatar.faceObj.GetComponent<SkinnedMeshRenderer>().renderer.material.SetTexture("_DecalTex", eyesList[type]);      
      
            
        }
    }

    /// <summary>
    /// Recover Eyes
    /// </summary>
    private void RecoverEyes()
    {
        isDefaultEyesUpdate = true;
        curEyesId = -1;
        if (avatar)
        {
            avatar.faceObj.GetComponent<SkinnedMeshRenderer>().renderer.material.SetTexture("_DecalTex", avatar.defaultEyes);
        }
    }


    /// <summary>
    /// 设置音源对象
    /// </summary>
    /// <param name="audioSrc"></param>
    public void SetAudioSrc(AudioSource audioSrc)
    {
        if (audioSrc == null)
            return;

        this.audioSrc = audioSrc;
        ResetCurIndex();
    }



    public static void SetMusic(int id)
    {
        Music md = GameData.instance.getMusicData(id);

        if (md.BQFile == string.Empty)
            return;

        LoadMusicExpress(md.BQFile);
    }
    
	
	public void ResetCurIndex(){
            float time;
            if (audioSrc)
                time = audioSrc.time;
            else if (uTimer.instance)
                time = uTimer.instance.timer;
            else
                return;
            curIndex = FindCurIndex(MusicMouthList, time);
            curEyesIndex = FindCurIndex(MusicEyesList, time);
	}

    private static int FindCurIndex(List<Expression> list, float time)
    {
        for (int i = 1; i <= list.Count; i++)
        {
            if (list[i - 1].startTime <= time && (i == list.Count || list[i].startTime > time))
                return i - 1;
        }
        return 0;
    }
	

    /// <summary>
    /// 初始化配置
    /// </summary>
    private static void LoadMusicExpress(string path)
    {
        MusicMouthList.Clear();
        MusicEyesList.Clear();
#if UNITY_FLASH
        return;
#endif
		try{
	        if (!ResManager.Exists(path))
	        {
	            UnityEngine.Debug.Log("file not exists:" + path);
	            return;
	        }

	        TextAsset textAsset = ResManager.Load(path) as TextAsset;
	        string[] allLines = textAsset.text.Split(new char[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
	        for (int i = 1; i < allLines.Length; i++)
	        {
	            string line = allLines[i].ToString();
	            if (line.Trim().Length == 0 || line.Trim()[0] == '#')
	                continue;
	
	            string[] values = line.Split(',');
	            if (values.Length <= 0 || values[0] == string.Empty)
	                continue;

	            Expression expression = new Expression();
	            PartType partType = PartType.EYES;

	            int id = 0;
	            foreach (string value in values)
	            {
	                string str = value.Trim();

	                if (string.IsNullOrEmpty(str))
	                {
	                    id++;
	                    continue;
	                }

	                switch (id)
	                {
	                    case 0://starttime
	                        expression.startTime = float.Parse(str);
	                        break;
	                    case 1://type
	                        expression.type = int.Parse(str);
	                        break;
	                    case 2://length
	                        expression.length = float.Parse(str);
	                        break;
	                    case 3://parttype
	                        partType = (PartType)int.Parse(str);
	                        break;
	                }
	                id++;
	            }

	            if (partType == PartType.EYES)
	            {
	                MusicEyesList.Add(expression);
	            }
	            else if (partType == PartType.MOUTH)
	            {
	                MusicMouthList.Add(expression);
	            }
	        }
			}catch(Exception e){
					Debug.Log(e.ToString());
			}
    }

    /// <summary>
    /// 加载动作表情系统配置
    /// </summary>
    public static void LoadAnimExpression()
    {
        animExpressList.Clear();
#if UNITY_FLASH
        return;
#endif
		try{
	        if (!ResManager.Exists("Configs/Avatar/AnimExpressionConfig"))
	        {
	            UnityEngine.Debug.Log("file not exist:Configs/Avatar/AnimExpressionConfig");
	        }

	        TextAsset textAsset = (ResManager.Load("Configs/Avatar/AnimExpressionConfig") ) as TextAsset;

	        string[] allLines = textAsset.text.Split(new char[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
	        for (int i = 1; i < allLines.Length; i++)
	        {
	            string line = allLines[i].ToString();
	            if (line.Trim().Length == 0 || line.Trim()[0] == '#')
	                continue;

	            string[] values = line.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);

	            if (values.Length <= 0 || values[0] == string.Empty)
	                continue;

	            AnimExpression animExpress = new AnimExpression();
	            int id = 0;
	            string animName = string.Empty;

	            foreach (string value in values)
	            {
	                string str = value.Trim();
	                if (string.IsNullOrEmpty(str))
	                {
	                    id++;
	                    continue;
	                }

	                switch (id)
	                {
	                    case 0:
	                        animName = str;
	                        break;
	                    case 1:
	                        AddExpression(animExpress.eyesList, str);
	                        break;
	                    case 2:
	                        AddExpression(animExpress.mouthList, str);
	                        break;
	                }
	                id++;
	            }

	            animExpressList.Add(animName, animExpress);
	        }
		}catch(Exception e){
				Debug.Log(e.ToString());
		}
    }

    /// <summary>
    /// 添加表情系列
    /// </summary>
    private static void AddExpression(List<Expression> list, string str)
    {
        string[] values = str.Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries);

        foreach (string value in values)
        {
            Expression expression = new Expression();
            string[] vals = value.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
            for (int i = 0; i < vals.Length; i++)
            {
                switch (i)
                {
                    case 0:
                        expression.startTime = float.Parse(vals[i]);
                        break;
                    case 1:
                        expression.type = int.Parse(vals[i]);
                        break;
                    case 2:
                        expression.length = float.Parse(vals[i]);
                        break;
                }
            }

            list.Add(expression);
        }

    }

    /// <summary>
    /// 加载表情资源路径
    /// </summary>
    private static void LoadExpressionRes()
    {
        eyesList.Clear();
        mouthList.Clear();
#if UNITY_FLASH
        return;
#endif
		try{
	        if (!ResManager.Exists("Configs/Avatar/ExpressionResConfig"))
	        {
	            UnityEngine.Debug.Log("file not exist:Configs/Avatar/ExpressionResConfig");
	        }

	        TextAsset textAsset = (ResManager.Load("Configs/Avatar/ExpressionResConfig") ) as TextAsset;

	        string[] allLines = textAsset.text.Split(new char[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
	        for (int i = 1; i < allLines.Length; i++)
	        {
	            string line = allLines[i].ToString();
	            if (line.Trim().Length == 0 || line.Trim()[0] == '#')
	                continue;

	            string[] values = line.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);

	            if (values.Length <= 0 || values[0] == string.Empty)
	                continue;

	            int id = 0;
	            int expressionID = 0;
	            string resName = string.Empty;
	            int type = 0;
	            foreach (string value in values)
	            {
	                string str = value.Trim();
	                if (string.IsNullOrEmpty(str))
	                {
	                    id++;
	                    continue;
	                }

	                switch (id)
	                {
	                    case 0:
	                        expressionID = int.Parse(str);
	                        break;
	                    case 1:
	                        resName = str;
	                        break;
	                    case 2:
	                        type = int.Parse(str);
	                        break;
	                }
	                id++;
	            }

	            if (type == 0)
	            {
	                eyesList.Add(expressionID, (Texture2D)ResManager.Load("Characters/Bodyparts/Textures/face/Eyes/" + resName));
	            }
	            else
	            {
	                mouthList.Add(expressionID, (Texture2D)ResManager.Load("Characters/Bodyparts/Textures/face/Mouth/" + resName));
	            }
	        }
		}catch(Exception e){
				Debug.Log(e.ToString());
		}
    }

		

}
