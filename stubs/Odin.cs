// Stand-in for the Odin Inspector add-on (Sirenix.*): editor attributes that do nothing, SerializedMonoBehaviour, ValueDropdownItem, AppendWith.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Sirenix.OdinInspector
{
    /// <summary>Base of the inspector attributes: they only describe the editor, so they do nothing here.</summary>
    [AttributeUsage(AttributeTargets.All, AllowMultiple = true, Inherited = true)]
    public abstract class InspectorAttribute : Attribute { }

    /// <summary>A MonoBehaviour whose Dictionary fields are serialized too (the engine stand-in's Instantiate copies them).</summary>
    public class SerializedMonoBehaviour : UnityEngine.MonoBehaviour { }

    /// <summary>One entry of a ValueDropdown list.</summary>
    public struct ValueDropdownItem
    {
        public string Text;
        public object Value;
        public ValueDropdownItem(string text, object value) { Text = text; Value = value; }
        public override string ToString() => Text ?? Value?.ToString() ?? "";
    }

    public sealed class HideLabelAttribute : InspectorAttribute { }
    public sealed class AssetsOnlyAttribute : InspectorAttribute { }
    public sealed class ShowInInspectorAttribute : InspectorAttribute { }
    public sealed class DelayedAttribute : InspectorAttribute { }
    public sealed class ReadOnlyAttribute : InspectorAttribute { }
    public sealed class EnumToggleButtonsAttribute : InspectorAttribute { }

    public sealed class PreviewFieldAttribute : InspectorAttribute
    {
        public float Height;
        public PreviewFieldAttribute() { }
        public PreviewFieldAttribute(float height) { Height = height; }
    }

    public sealed class HorizontalGroupAttribute : InspectorAttribute
    {
        public string GroupId;
        public float Width;
        public float LabelWidth { get; set; }
        public HorizontalGroupAttribute(string group, float width = 0) { GroupId = group; Width = width; }
    }

    public sealed class VerticalGroupAttribute : InspectorAttribute
    {
        public string GroupId;
        public VerticalGroupAttribute() { }
        public VerticalGroupAttribute(string groupId) { GroupId = groupId; }
    }

    public sealed class BoxGroupAttribute : InspectorAttribute
    {
        public string GroupId;
        public bool ShowLabel, CenterLabel;
        /// <summary>
        /// The parameterless form leaves GroupId null here, whereas Odin fills in a default box
        /// group id.
        /// </summary>
        public BoxGroupAttribute() { }
        public BoxGroupAttribute(string group, bool showLabel = true, bool centerLabel = false)
        {
            GroupId = group; ShowLabel = showLabel; CenterLabel = centerLabel;
        }
    }

    public sealed class TabGroupAttribute : InspectorAttribute
    {
        public string GroupId, TabName;
        /// <summary>
        /// With one argument GroupId stays null here, whereas Odin puts the tab into its default
        /// tab group.
        /// </summary>
        public TabGroupAttribute(string tab) { TabName = tab; }
        public TabGroupAttribute(string group, string tab) { GroupId = group; TabName = tab; }
    }

    public sealed class LabelTextAttribute : InspectorAttribute
    {
        public string Text;
        public LabelTextAttribute(string text) { Text = text; }
    }

    public sealed class LabelWidthAttribute : InspectorAttribute
    {
        public float Width;
        public LabelWidthAttribute(float width) { Width = width; }
    }

    public sealed class PropertyOrderAttribute : InspectorAttribute
    {
        public float Order;
        public PropertyOrderAttribute(float order = 0) { Order = order; }
    }

    public sealed class OnInspectorGUIAttribute : InspectorAttribute
    {
        public string Action;
        public OnInspectorGUIAttribute() { }
        public OnInspectorGUIAttribute(string action) { Action = action; }
    }

    public sealed class TableListAttribute : InspectorAttribute
    {
        public bool ShowIndexLabels { get; set; }
        public bool ShowPaging { get; set; }
        public bool AlwaysExpanded { get; set; }
    }

    public sealed class ListDrawerSettingsAttribute : InspectorAttribute
    {
        public bool Expanded { get; set; }
        public bool ShowIndexLabels { get; set; }
        public bool DraggableItems { get; set; } = true;
    }

    public sealed class MinValueAttribute : InspectorAttribute
    {
        public double MinValue;
        public string Expression;
        public MinValueAttribute(double minValue) { MinValue = minValue; }
        public MinValueAttribute(string expression) { Expression = expression; }
    }

    public sealed class MaxValueAttribute : InspectorAttribute
    {
        public double MaxValue;
        public string Expression;
        public MaxValueAttribute(double maxValue) { MaxValue = maxValue; }
        public MaxValueAttribute(string expression) { Expression = expression; }
    }

    public sealed class ValueDropdownAttribute : InspectorAttribute
    {
        public string ValuesGetter;
        public bool IsUniqueList { get; set; }
        public bool DrawDropdownForListElements { get; set; } = true;
        public bool ExcludeExistingValuesInList { get; set; }
        public string DropdownTitle { get; set; }
        public ValueDropdownAttribute(string valuesGetter) { ValuesGetter = valuesGetter; }
    }

    public sealed class ShowIfAttribute : InspectorAttribute
    {
        public string Condition;
        public bool Animate;
        public ShowIfAttribute(string condition, bool animate = true) { Condition = condition; Animate = animate; }
    }

    public sealed class SuffixLabelAttribute : InspectorAttribute
    {
        public string Label;
        public bool Overlay { get; set; }
        public SuffixLabelAttribute(string label, bool overlay = false) { Label = label; Overlay = overlay; }
    }
}

namespace Sirenix.Serialization
{
    /// <summary>Marks a field for Odin's own serializer; nothing here.</summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public sealed class OdinSerializeAttribute : Attribute { }
}

namespace Sirenix.Utilities
{
    public static class LinqExtensions
    {
        /// <summary>The source followed by <paramref name="append"/>.</summary>
        public static IEnumerable<T> AppendWith<T>(this IEnumerable<T> source, IEnumerable<T> append)
            => source.Concat(append);
    }
}
