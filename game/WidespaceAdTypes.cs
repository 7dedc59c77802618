/// <summary>
/// An enum for the various ad types on Widespace.
/// </summary>
public
enum WidespaceAdTypes
{
    /// <summary>
    /// Implicit values are 0 and 1, so reordering changes serialized fields.
    /// </summary>
    Takeover, Halfscreen
};
