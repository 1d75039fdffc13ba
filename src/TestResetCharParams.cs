/// <summary>
/// Empty request and reply types for the character reset call, carrying only inherited fields.
/// </summary>
public class TestResetCharParamInput : WWWParamInput {
}

public class TestResetCharParamOutput : WWWParamOutput {
}
