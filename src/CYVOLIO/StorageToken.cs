/*
 * Carries a file name, byte data, a completion callback, an index and a reader or writer mode, and
 * is reused through an object pool whose release hook clears them while the other pool hooks do
 * nothing.
 */
using System;
using Prirobex;

namespace CYVOLIO
{
    public class StorageToken : IThreadToken<StorageToken>, IObjectPoolToken
    {
        internal enum Mode
        {
            Reader = 0,
            Writer = 1,
        }

        internal int index_;
        internal string fileName_;
        internal byte[] data_;
        internal Action<byte[]> onFinishedCallback_;
        internal Mode mode_;

        /// <summary>
        /// Resets all five fields to defaults: references become null, the index zero, and the mode
        /// Reader because Reader is zero.
        /// </summary>
        protected void InitializeFields()
        {
            index_ = default;
            fileName_ = default;
            data_ = default;
            onFinishedCallback_ = default;
            mode_ = default;
        }

        public void OnPoolCreate()
        {
        }

        public void OnPoolGet()
        {
        }

        /// <summary>
        /// A released token is cleared at once, so the pool holds no file, data or callback.
        /// </summary>
        public void OnPoolRelease()
        {
            InitializeFields();
        }

        public void OnPoolDestroy()
        {
        }
    }
}
