/// <summary>
/// Two line priorities; Normal at 0 is the default value.
/// </summary>
public enum TooltipLinePriorityType : int
{
    Normal = 0,
    DropdownItem = 1
}
