namespace CommonUI.Validations
{
    /// <summary>
    /// Defines an interface withthe option of setting a valid state
    /// </summary>
    public interface IValidity
    {
        /// <summary>Gets a value indicating whether this instance is valid.</summary>
        bool IsValid { get; set; }
    }
}
