/*
 * Checks that an Allocation runs its first action once on creation and its second once on
 * disposal, and that null actions are accepted.
 */
using Agilent.B1500.ObjectModels;
using Xunit;

namespace Agilent.B1500.ObjectModels.Tests {
    public class AllocationTests {
        [Fact]
        public void RunsOneActionOnCreationAndOneOnDisposal() {
            int allocated = 0, disposed = 0;
            using(new Allocation(() => allocated++, () => disposed++)) {
                Assert.Equal(1, allocated);
                Assert.Equal(0, disposed);
            }
            Assert.Equal(1, disposed);

            using(new Allocation(null, null)) { }
        }
    }
}
