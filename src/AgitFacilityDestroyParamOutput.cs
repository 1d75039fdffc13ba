/// <summary>
/// Facility removal response with no fields beyond those of WWWParamOutput.
/// </summary>
public class AgitFacilityDestroyParamOutput : WWWParamOutput
{
}
