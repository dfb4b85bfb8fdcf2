namespace JalvoRia.Xlsx
{
    /// <summary>
    /// XML要素の属性(名前と値)
    /// </summary>
    internal class XlsxBaseAttr
    {
        internal string name;
        internal string value;

        /// <summary>
        /// 属性が存在し値を持っているか
        /// </summary>
        internal static bool IsValid(XlsxBaseAttr attr)
        {
            return attr != null && !string.IsNullOrEmpty(attr.value);
        }

        /// <summary>
        /// xsd:boolean の属性が真("1" または "true")か
        /// </summary>
        internal static bool IsTrue(XlsxBaseAttr attr)
        {
            return IsValid(attr) && (attr.value == "1" || attr.value == "true");
        }
    }
}
