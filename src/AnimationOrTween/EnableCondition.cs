namespace AnimationOrTween
{
    /// <summary>
    /// What to do with an EnableCondition when OnClick() is triggered on it.
    /// </summary>

    public enum EnableCondition
    {
        /// <summary>
        /// Do nothing when OnClick is pressed.
        /// </summary>

        DoNothing = 0,

		/// <summary>
		/// If the EnableCondition is disabled then enable it and start playing forwards.
		/// </summary>
		
		EnableThenPlay = 1,

    }
}
