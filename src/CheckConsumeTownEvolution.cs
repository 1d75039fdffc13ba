/// <summary>
/// Adds no members, so it behaves exactly like CheckConsume.
/// </summary>
public class CheckConsumeTownEvolution : CheckConsume
{
    public CheckConsumeTownEvolution()
    {
    }
}
