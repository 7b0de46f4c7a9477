/// <summary>
/// Plain data holder for a named module with three independent flags.
/// </summary>
public class ModuleStatusViewModel
{
    public string Name { get; set; } = "";
    public bool IsActive { get; set; }
    public bool IsConsistent { get; set; }

    public bool IsVision { get; set; }
}
