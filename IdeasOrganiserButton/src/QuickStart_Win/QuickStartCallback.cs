// The host's callback class for the Quick Start dialog. The host implements it and hands a pointer to it
// in; its first field holds the address of its vtable, an array of pointer-sized function pointers:
//   slot 0  bool Navigating(QuickStartCallback*, char* url)       true: the host takes the link itself
//   slot 1  void Navigated(QuickStartCallback*, char* url)
//   slot 2  void DocumentCompleted(QuickStartCallback*, char* url)
public struct QuickStartCallback
{
    public enum QuickStartStringID
    {
        kQuickStartStringTitle,
        kQuickStartSetShowDialogEachTimeText,
        kQuickStartSetCancelText
    }
}
