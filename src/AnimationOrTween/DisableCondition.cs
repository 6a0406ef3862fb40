namespace AnimationOrTween
{
    /// <summary>
    /// What to do with the DisableCondition after it's finished tweening.
    /// </summary>

    public enum DisableCondition
    {
        /// <summary>
        /// Always disable after reversed.
        /// </summary>

        DisableAfterReverse = -1,

		/// <summary>
		/// Don't disable the DisableCondition after it's finished tweening.
		/// </summary>
		
		DoNotDisable = 0,
        
        /// <summary>
        /// Always disable after forward.
        /// </summary>
        
        DisableAfterForward = 1,
    }
}
