/// <summary>
/// Edition of the installed program; SwitchVersion records it as "version:full" or "version:lite".
/// </summary>
public enum POVersion
{
    FULL,
    LITE
}
