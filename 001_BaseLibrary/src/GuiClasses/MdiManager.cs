/*
 * Makes forms MDI children of one container and counts how many are loaded. After every change in
 * the count it calls one of two callbacks: the empty callback at zero, the other one otherwise.
 */
using System;
using System.Windows.Forms;

namespace BaseLibrary.GuiClasses
{
    public class MdiManager
    {
        #region members

        private int childWindowCount;

        #endregion
        #region properties

        protected Form mdiForm;
        protected Action noMdiChildrenPresent, mdiChildrenPresent;

        public int ChildWindowCount
        {
            get
            {
                return childWindowCount;
            }
            // Each change fires a callback, so going from one child to two calls
            // mdiChildrenPresent again, not only when the first child appears.
            private set
            {
                childWindowCount = value;
                if (childWindowCount == 0)
                {
                    if (noMdiChildrenPresent != null)
                    {
                        noMdiChildrenPresent();
                    }
                }
                else
                {
                    if (mdiChildrenPresent != null)
                    {
                        mdiChildrenPresent();
                    }
                }
            }
        }

        #endregion
        #region constructors

        public MdiManager(Form mdiForm, Action noMdiChildrenPresent, Action mdiChildrenPresent)
        {
            if (!mdiForm.IsMdiContainer)
            {
                throw new ArgumentException("The given form is not an mdi container", nameof(mdiForm));
            }
            // One of the two callbacks may be null; a null one is skipped when its turn comes.
            if (noMdiChildrenPresent == null && mdiChildrenPresent == null)
            {
                throw new ArgumentException("At least one action must be non-null");
            }
            this.mdiForm = mdiForm;
            this.noMdiChildrenPresent = noMdiChildrenPresent;
            this.mdiChildrenPresent = mdiChildrenPresent;
        }

        #endregion
        #region methods

        public virtual void RegisterMdiChild(Form mdiChild)
        {
            mdiChild.MdiParent = this.mdiForm;

            // Keep track of amount of mdi children
            mdiChild.Load += delegate { ChildWindowCount++; };
            mdiChild.FormClosed += delegate { ChildWindowCount--; };
        }

        public virtual void RegisterMdiChild(Form mdiChild, Action<Form> setupAction)
        {
            // The setup runs before MdiParent is set and before the count handlers are attached.
            setupAction(mdiChild);

            RegisterMdiChild(mdiChild);
        }

        #endregion
    }
}
