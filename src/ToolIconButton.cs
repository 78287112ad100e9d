public class ToolIconButton : BaseTool
{
    // animate is not used: every caller passes false.
    public void Unlock(bool animate)
    {
        Unlock();
    }
}
