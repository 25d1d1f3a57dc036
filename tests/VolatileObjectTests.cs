/*
 * Exercises VolatileObject change tracking through a small Item subclass. Changes should count
 * only after Liquefy(), and should reach an owner through members marked [Volatile], whether
 * fields, properties or array elements. The tests also expect the static methods to work on plain
 * objects and clones to carry the tracking state over.
 */
using System;
using Agilent.B1500.ObjectModels;
using Xunit;

namespace Agilent.B1500.ObjectModels.Tests {
    public class VolatileObjectTests {
        [Fact]
        public void RecordsChangesOnlyOnceLiquefied() {
            Item item = new Item();
            item.Value = 1;
            Assert.False(item.Volatile);
            item.Liquefy();
            item.Value = 2;
            Assert.True(item.Volatile);
            item.Liquefy();
            Assert.False(item.Volatile);

            // Passing true to the base constructor is expected to start the item already
            // liquefied, so its first change counts without a Liquefy() call.
            Item armed = new Item(true);
            armed.Value = 1;
            Assert.True(armed.Volatile);
        }

        [Fact]
        public void MarkedMembersReportThroughTheOwner() {
            Item owner = new Item();
            owner.Marked = new Item();
            owner.MarkedProperty = new Item();
            owner.MarkedArray = new Item[] { null, new Item() };
            // Unmarked holds an armed item whose own change would register, yet the owner must
            // stay clean because that field lacks [Volatile].
            owner.Unmarked = new Item(true);
            owner.Liquefy();

            owner.Unmarked.Value = 1;
            Assert.False(owner.Volatile);
            // Each marked member is changed, checked and cleared in turn, so every pass starts
            // from a clean owner.
            foreach(Item member in new Item[] { owner.Marked, owner.MarkedProperty, owner.MarkedArray[1] }) {
                member.Value = 1;
                Assert.True(owner.Volatile);
                owner.Liquefy();
                Assert.False(owner.Volatile);
            }
        }

        [Fact]
        public void StaticMethodsServeAnyObject() {
            Holder holder = new Holder();
            VolatileObject.Liquefy(holder);
            Assert.False(VolatileObject.TestVolatility(holder));
            holder.Member.Value = 1;
            Assert.True(VolatileObject.TestVolatility(holder));

            Assert.Throws<ArgumentNullException>(() => VolatileObject.TestVolatility(null));
            Assert.Throws<ArgumentNullException>(() => VolatileObject.Liquefy(null));
        }

        [Fact]
        public void CloneCarriesTheTrackingState() {
            Item item = new Item();
            item.Liquefy();
            Item clone = (Item)item.Clone();
            Assert.False(clone.Volatile);
            clone.Value = 1;
            Assert.True(clone.Volatile);

            // Cloning after a change is expected to keep the volatile state rather than reset it.
            item.Value = 1;
            Assert.True(((Item)item.Clone()).Volatile);
        }

        #region Private
        class Item : VolatileObject {
            public Item() { }
            public Item(bool liquefied) : base(liquefied) { }

            public int Value {
                get { return value; }
                set { this.value = value; Volatilize(); }
            }

            [Volatile] public Item Marked;
            [Volatile] public Item MarkedProperty { get; set; }
            [Volatile] public Item[] MarkedArray;
            public Item Unmarked;

            /// <summary>
            /// Passing this to the protected copy constructor lets the clone start from this item's
            /// tracking state, as the clone test expects.
            /// </summary>
            public override object Clone() {
                return new Item(this);
            }

            Item(Item x) : base(x) { }

            int value;
        }

        class Holder {
            [Volatile] public Item Member = new Item();
        }
        #endregion
    }
}
