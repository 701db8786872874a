// Stand-in for TextMeshPro (TMPro), written for this project's scripts; not TextMeshPro's code.
namespace TMPro
{
    /// <summary>Keeps the text as set, rich-text tags included.</summary>
    public abstract class TMP_Text : UnityEngine.UI.Graphic
    {
        public virtual string text { get; set; } = "";
    }

    public class TextMeshProUGUI : TMP_Text { }

    public class TextMeshPro : TMP_Text { }
}
