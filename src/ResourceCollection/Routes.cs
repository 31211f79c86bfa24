namespace ResourceCollection {
    /// <summary>
    /// Collection of all route resources.
    /// </summary>
    public static class Routes {
        //---------------------------------------------
        // Properties
        //---------------------------------------------
        /// <summary>
        /// The folder for all routes.
        /// </summary>
        public static string All {
            get { return "Routes"; }
        }

        public static string Preview(string name) {
            // For example, "alpine" gives "Routes/alpine". The name is not checked, so null or
            // empty both give "Routes/".
            return Routes.All + "/" + name;
        }
    }
}
