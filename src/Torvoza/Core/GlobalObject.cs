using Torvoza.Fgs.Agent;

namespace Torvoza.Core
{
    /// <summary>
    /// 全局对象
    /// </summary>
    public static class GlobalObject
    {
        /// <summary>
        /// 当前用户
        /// </summary>
        public static string UserID { get; set; }
    }

    /// <summary>
    /// 缓存
    /// </summary>
    public static class CacheManager
    {
        private static int _MaxSizeCount;

        /// <summary>
        /// 尺码类别中最多的尺码个数（尺码列 S1..Sn 的 n）
        /// </summary>
        public static int MaxSizeCount
        {
            get
            {
                if (_MaxSizeCount == 0)
                    _MaxSizeCount = Generic.GetMaxSizeCount();
                return _MaxSizeCount;
            }
        }
    }

    /// <summary>
    /// 编辑状态
    /// </summary>
    public enum EditStatus
    {
        Browse,
        New,
        Modify
    }
}
