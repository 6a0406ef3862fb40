public enum IStanceEnum : int{
	INVALID = 0,
	NORMAL_SCENE = 1,
	//浪漫舞厅暂定
	ROMANTIC_SHOW_SHOWER = 2,//	展示者
	ROMANTIC_SHOW_LOOK = 3,//围观者
	ROMANTIC_DOUBLE_DANCE = 4,//双人舞
	//赴约舞厅
	APPOINTMENT_SHOW_POINT = 5,//求邀者
	APPOINTMENT_SHOW_TARGET_POINT = 6,//受邀者
	APPOINTMENT_DOUBLE_DANCE = 7,//双人舞


	APPOINTMENT_SCENE = 8,
	/// <summary>
	/// END is 9, one past the last state value.
	/// </summary>
	END = 9,
};
