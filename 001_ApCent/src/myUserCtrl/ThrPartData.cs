/*
 * Value type that groups a flag, a name, a command string and an image into one entry.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media;

namespace ApCent.myUserCtrl
{
    public struct ThrPartData
    {
        public bool bOpenFolder;
        public string Name;
        public string Cmd;
        public ImageSource imgSrc;

        /// <summary>
        /// Copies each argument into the field in the same position, with no checks or defaults.
        /// </summary>
        public ThrPartData(bool _openfoler,string _name,string _cmd,ImageSource _ico)
        {
            bOpenFolder = _openfoler;
            Name = _name;
            Cmd = _cmd;
            imgSrc = _ico;
        }
    }
}
