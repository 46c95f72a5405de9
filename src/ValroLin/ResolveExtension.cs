namespace ValroLin
{
    public static class ResolveExtension
    {
        /// <summary>
        /// Lets components and models reach the app's services: answers Application.Instance.Resolve.
        /// </summary>
        public static T Resolve<T>(this object caller)
        {
            return Application.Instance.Resolve<T>();
        }
    }
}
