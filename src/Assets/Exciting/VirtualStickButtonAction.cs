public enum VirtualStickButtonAction
{
    None,
    Jump
}
