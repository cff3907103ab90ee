public interface IPopUpItem
{
    void ClosePopUp();
    bool TryClosePopUp();
}
