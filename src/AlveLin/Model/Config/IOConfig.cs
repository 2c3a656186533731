/*
 * Describes IO points: each named input or output maps to an IOItem holding an index and a
 * comment, kept in two private dictionaries.
 */
using System.Xml.Serialization;

using System.Collections.Generic;

using System.Runtime.CompilerServices;

#region 输入输出
namespace AlveLin.Model.Config
{
    public class IOItem
    {
        public uint index;
        public string comment;
    }

    /// <summary>
    /// IO配置
    /// </summary>
    public class IOConfig
    {
        private Dictionary<string, IOItem> inputs;
        private Dictionary<string, IOItem> outputs;
    }
}
#endregion
