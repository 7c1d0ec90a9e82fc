// Stand-in for QgOne.Core, the library of the QgOne test tool, which no registry serves.
// It holds only the members the model uses; its Assert hands on to MSTest's Assert,
// so a failed check throws AssertFailedException with MSTest's message.
using System;

namespace QgOne.Core
{
    public class SettableAttribute : Attribute
    {
    }

    public class TestClassAttribute : Attribute
    {
    }

    public class TestMethodAttribute : Attribute
    {
    }

    public static class Assert
    {
        public static void IsTrue(bool condition, string message)
        {
            Microsoft.VisualStudio.TestTools.UnitTesting.Assert.IsTrue(condition, message);
        }

        public static void IsFalse(bool condition, string message)
        {
            Microsoft.VisualStudio.TestTools.UnitTesting.Assert.IsFalse(condition, message);
        }

        public static void AreEqual(int expected, int actual, string message)
        {
            Microsoft.VisualStudio.TestTools.UnitTesting.Assert.AreEqual(expected, actual, message);
        }
    }
}
