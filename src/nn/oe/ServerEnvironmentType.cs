namespace nn.oe;

/// <summary>
/// Member order fixes each environment's integer value.
/// </summary>
public enum ServerEnvironmentType
{
    ServerEnvironmentType_Dd,
    ServerEnvironmentType_Lp,
    ServerEnvironmentType_Sd,
    ServerEnvironmentType_Sp,
    ServerEnvironmentType_Dp
}
