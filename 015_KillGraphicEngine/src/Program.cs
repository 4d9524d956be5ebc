using Norrano.SystemManagement;

namespace KillGraphicEngine
{
    class Program
    {
        const string STR_GRAPHICENGINE_NAME = "GraphicsCardEngine";
        static void Main(string[] args)
        {
            //Check if the graphics engine has started then exit it
            if (AppProcess.IsProcessExist(STR_GRAPHICENGINE_NAME))
            {
                // Kill runs only when the existence check passes, so it is skipped if no matching
                // process is found.
                AppProcess.Kill(STR_GRAPHICENGINE_NAME);
            }
        }
    }
}
