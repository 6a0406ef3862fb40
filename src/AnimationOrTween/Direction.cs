namespace AnimationOrTween
{
    /// <summary>
    /// What to do with the tweener after it's finished tweening.
    /// </summary>

    public enum Direction
    {
        /// <summary>
        /// Reverse the tween.
        /// </summary>

        Reverse = -1,

        /// <summary>
        /// Toggle the tween direction.
        /// </summary>

        Toggle = 0,

        /// <summary>
        /// Tween normally.
        /// </summary>

        Forward = 1,
    }
}
