// The host's prefs block for the Ideas organiser window: the window's bounds and, for the ten visible
// columns in grid order (name to location), their widths and display positions. The host sets valid.
public unsafe struct IdeasOrganiserPrefs
{
    public int valid;
    public int viewX;
    public int viewY;
    public int viewW;
    public int viewH;
    public fixed int colWidth[10];
    public fixed int colPos[10];
}
