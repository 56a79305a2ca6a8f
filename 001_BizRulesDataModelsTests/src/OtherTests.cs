using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace BizRules.DataModels.Tests
{
    /// <summary>
    /// An empty test class with no checks.
    /// </summary>
    [TestClass]
    public class OtherTests
    {
        /// <summary>
        /// Has no body, so it passes whenever it runs.
        /// </summary>
        [TestMethod]
        public void TestMethod1()
        {
        }
    }
}
