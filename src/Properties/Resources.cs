/*
 * Lazily loads the assembly's embedded resources and exposes the one bitmap named set, cast from
 * whatever ResourceManager returns for that key.
 */
namespace 学籍数据批量维护.Properties
{
    /// <summary>
    /// 强类型资源类，只含 mainFrame 用到的图片 set。
    /// </summary>
    internal class Resources
    {
        private static global::System.Resources.ResourceManager resourceMan;

        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                {
                    // The base name must match the embedded resources name, namespace included, or
                    // every lookup fails with MissingManifestResourceException.
                    resourceMan = new global::System.Resources.ResourceManager("学籍数据批量维护.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }

        internal static global::System.Drawing.Bitmap set
        {
            // Returns null when no resource named set exists; a non-bitmap value under that key
            // throws InvalidCastException.
            get { return ((global::System.Drawing.Bitmap)(ResourceManager.GetObject("set"))); }
        }
    }
}
