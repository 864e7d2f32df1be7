// Stand-in for Office's command bars (Microsoft.Office.Core), which Outlook hosts: toolbars of the
// explorer and inspector windows whose buttons keep what the add-in sets on them and raise Click
// when the host program clicks them (Execute).
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using stdole;

namespace Microsoft.Office.Core
{
    public enum MsoControlType { msoControlButton = 1 }
    public enum MsoButtonStyle { msoButtonIcon = 1, msoButtonCaption = 2, msoButtonIconAndCaption = 3 }
    public enum MsoBarPosition { msoBarTop = 1 }
    public delegate void _CommandBarButtonEvents_ClickEventHandler(CommandBarButton Ctrl, ref bool CancelDefault);

    public class CommandBars : List<CommandBar>
    {
        private readonly object parent;
        public CommandBars(object parent) { this.parent = parent; }

        /// <summary>
        /// Position, MenuBar and Temporary are ignored in this stub, unlike Office, where a
        /// Temporary bar is not kept between sessions.
        /// </summary>
        public CommandBar Add(object Name, object Position, object MenuBar, object Temporary)
        {
            CommandBar bar = new CommandBar(this, parent) { Name = (string)Name };
            Add(bar);
            return bar;
        }
    }

    public class CommandBar
    {
        private readonly CommandBars bars;
        internal CommandBar(CommandBars bars, object parent) { this.bars = bars; Parent = parent; }
        public string Name;
        public bool Visible;
        public object Parent { get; }
        public CommandBarControls Controls { get; } = new CommandBarControls();
        public CommandBarButton FindControl(object Type, object Id, object Tag, object Visible, object Recursive) => Controls.FirstOrDefault(c => c.Tag == (string)Tag);
        public void Delete() => bars.Remove(this);
    }

    public class CommandBarControls : List<CommandBarButton>
    {
        /// <summary>
        /// Every control here is a button whatever Type is given, while Office makes the kind of
        /// control requested.
        /// </summary>
        public CommandBarButton Add(object Type, object Id, object Parameter, object Before, object Temporary)
        {
            CommandBarButton button = new CommandBarButton();
            Add(button);
            return button;
        }
    }

    public class CommandBarButton
    {
        public MsoButtonStyle Style;
        public IPictureDisp Picture, Mask;
        public Image Face;
        public string Caption, Tag;
        public event _CommandBarButtonEvents_ClickEventHandler Click;
        public void PasteFace() => Face = Clipboard.GetImage();

        public void Execute()
        {
            bool cancelDefault = false;
            Click?.Invoke(this, ref cancelDefault);
        }
    }
}
