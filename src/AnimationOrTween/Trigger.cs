namespace AnimationOrTween
{
    /// <summary>
    /// What triggers the UI activation.
    /// OnPress, OnClick, OnHover and OnSelect reference the state of this and the parent panels.
    /// OnActivate only references the state of this EnableCondition.
    /// </summary>

    public enum Trigger
    {
        /// <summary>
        /// OnClick x 2
        /// </summary>

        OnClick = 0,

        /// <summary>
        /// OnHover (isOver == true)
        /// </summary>

        OnHover = 1,

        /// <summary>
        /// OnPress (isPressed == true)
        /// </summary>

        OnPress = 2,

        /// <summary>
        /// OnHover (isOver == true)
        /// </summary>

        OnHoverTrue = 3,

        /// <summary>
        /// OnHover (isOver == false)
        /// </summary>

        OnHoverFalse = 4,

        /// <summary>
        /// OnPress (isPressed == true)
        /// </summary>

        OnPressTrue = 5,

        /// <summary>
        /// OnPress (OnPress == false)
        /// </summary>

        OnPressFalse = 6,

        /// <summary>
        /// OnEnable / OnDisable
        /// </summary>

        OnActivate = 7,

        /// <summary>
        /// OnEnable
        /// </summary>

        OnActivateTrue = 8,

        /// <summary>
        /// OnDisable
        /// </summary>

        OnActivateFalse = 9,

        /// <summary>
        /// OnDoubleClick
        /// </summary>

        OnDoubleClick = 10,

        /// <summary>
        /// OnSelect (isSelected == true)
        /// </summary>

        OnSelect = 11,

        /// <summary>
        /// OnSelect (isSelected == true)
        /// </summary>

        OnSelectTrue = 12,

        /// <summary>
        /// OnSelect (isSelected == false)
        /// </summary>

        OnSelectFalse = 13,
    }
}
