/// <summary>
/// Holds a slot, an id and a grade, each zero until assigned.
/// </summary>
public class PubCharacter
{
    public byte _slot = 0;
    public int _id = 0;
    public byte _grade = 0;

    public PubCharacter()
    {

    }
}
