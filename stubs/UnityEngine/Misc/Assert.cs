// Stand-in for Unity's UnityEngine.Assertions.Assert (the real engine cannot be had here): a failed assertion logs an error and the game goes on.
namespace UnityEngine.Assertions
{
    public static class Assert
    {
        public static void IsTrue(bool condition, string message = null)
        {
            if (!condition)
            {
                Fail("Value was False, expected True", message);
            }
        }

        public static void IsNotNull(object value, string message = null)
        {
            if (value == null || (value is Object o && o == null))
            {
                Fail("Value was Null, expected not Null", message);
            }
        }

        public static void AreEqual<T>(T expected, T actual, string message = null)
        {
            if (!System.Collections.Generic.EqualityComparer<T>.Default.Equals(expected, actual))
            {
                Fail("Values are not equal. Expected: " + expected + " == " + actual, message);
            }
        }

        private static void Fail(string what, string message)
        {
            Debug.LogError("Assertion failed. " + what + (string.IsNullOrEmpty(message) ? "" : "\n" + message));
        }
    }
}
