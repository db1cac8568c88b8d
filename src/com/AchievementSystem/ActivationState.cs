namespace com.AchievementSystem
{
    /// <summary>
    /// How a property's value is compared with its activation value (Property.IsActive).
    /// </summary>
    public enum ActivationState
    {
        Equal,
        GreaterThen,
        GreaterThenOrEqual,
        LessThen,
        LessThenOrEqual
    }
}
