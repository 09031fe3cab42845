// Stand-in for NGUI's check box: a toggle shown as a ticked box.
public class UICheckBox : UIToggle
{
}
