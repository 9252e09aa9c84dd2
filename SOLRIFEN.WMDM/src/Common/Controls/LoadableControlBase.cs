/*
 * Raises Load on every call to either ResumeLayout overload of this type, and raises FirstLoad on
 * the first such call only, before handing on to the base layout resume.
 */
using System;
using System.Windows.Forms;

namespace SOLRIFEN.WMDM.Common.Controls
{
    public class LoadableControlBase : UserControl
    {
        public event EventHandler Load;
        public event EventHandler FirstLoad;

        /// <summary>
        /// Set before FirstLoad is raised, so a handler that calls ResumeLayout again cannot raise
        /// FirstLoad twice.
        /// </summary>
        private bool hasFirstLoadOccurred = false;

        public LoadableControlBase()
        {

        }
        private void formIsLoading()
        {
            if (null != Load)
            {
                Load(this, new EventArgs());
            }

            if (!hasFirstLoadOccurred)
            {
                hasFirstLoadOccurred = true;
                if (null != FirstLoad)
                {
                    FirstLoad(this, new EventArgs());
                }
            }
        }

        /// <summary>
        /// Hides the base method rather than overriding it, so a call made through a Control or
        /// UserControl reference raises neither event.
        /// </summary>
        public new void ResumeLayout()
        {
            formIsLoading();
            base.ResumeLayout();
        }

        public new void ResumeLayout(bool performLayout)
        {
            formIsLoading();
            base.ResumeLayout(performLayout);
        }
    }
}
