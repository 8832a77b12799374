/// <summary>
/// The window of the special level's slot machine.
/// </summary>
public class SlotMachineWindow : UIWindow
{
}
