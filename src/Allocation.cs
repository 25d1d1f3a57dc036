/*
 * Runs the allocation action as soon as the object is constructed and the paired disposition
 * action on disposal, so a using block brackets its body; null actions are skipped.
 */
using System;

namespace Agilent.B1500.ObjectModels {
    public sealed class Allocation : IDisposable {
        public Allocation(Action allocation, Action disposition) {
            this.disposition = disposition;
            Perform(allocation);
        }

        #region Private
        void IDisposable.Dispose() {
            Perform(disposition);
        }

        static void Perform(Action action) {
            if(action != null) action();
        }

        readonly Action disposition;
        #endregion
    }
}
