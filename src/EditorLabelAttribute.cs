/// <summary>
/// Marks a field to be shown with a label in the editor; it has no effect at run time.
/// </summary>
[System.AttributeUsage(System.AttributeTargets.Field)]
public class EditorLabelAttribute : System.Attribute
{
}
