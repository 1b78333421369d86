// Stand-in for Velranex.RecursiveInput's form tree: a group, a label, a text input and a button,
// stored as JSON with a type discriminator.
using System.Text.Json.Serialization;
using Velranex.RecursiveInput.Models.InformationalComponents;
using Velranex.RecursiveInput.Models.InputComponents;
using Velranex.RecursiveInput.Models.LayoutComponents;

namespace Velranex.RecursiveInput.Models.AbstractBases
{
    /// <summary>
    /// A node of a form tree.
    /// </summary>
    [JsonPolymorphic(TypeDiscriminatorPropertyName = "$type")]
    [JsonDerivedType(typeof(GroupComponent), "group")]
    [JsonDerivedType(typeof(LabelComponent), "label")]
    [JsonDerivedType(typeof(TextInputComponent), "text")]
    [JsonDerivedType(typeof(ButtonInputComponent), "button")]
    public abstract class SchemaComponentBase
    {
        /// <summary>Text shown with the node.</summary>
        public string Title { get; set; }
    }
}

namespace Velranex.RecursiveInput.Models.LayoutComponents
{
    using Velranex.RecursiveInput.Models.AbstractBases;

    /// <summary>
    /// A node that holds other nodes, shown in order.
    /// </summary>
    public class GroupComponent : SchemaComponentBase
    {
        /// <summary>The nodes of the group.</summary>
        public List<SchemaComponentBase> Children { get; set; } = new();
    }
}

namespace Velranex.RecursiveInput.Models.InformationalComponents
{
    using Velranex.RecursiveInput.Models.AbstractBases;

    /// <summary>
    /// A text without input.
    /// </summary>
    public class LabelComponent : SchemaComponentBase
    {
    }
}

namespace Velranex.RecursiveInput.Models.InputComponents
{
    using Velranex.RecursiveInput.Models.AbstractBases;

    /// <summary>
    /// A text input whose value is stored under its key.
    /// </summary>
    public class TextInputComponent : SchemaComponentBase
    {
        /// <summary>Key of the value in a form's data.</summary>
        public string Key { get; set; }

        /// <summary>Whether a finalized form must hold a value.</summary>
        public bool Required { get; set; }

        /// <summary>The entered value.</summary>
        public string Value { get; set; }
    }

    /// <summary>
    /// A button that raises its function to the dialog that shows the form.
    /// </summary>
    public class ButtonInputComponent : SchemaComponentBase
    {
        /// <summary>
        /// What a button asks its dialog to do.
        /// </summary>
        public enum ButtonFunction
        {
            /// <summary>Save and finalize.</summary>
            Save,
            /// <summary>Save without finalizing.</summary>
            SpecialFinalize,
            /// <summary>Close without saving.</summary>
            Cancel,
            /// <summary>Pick a user.</summary>
            UserSelector,
            /// <summary>Pick a reference.</summary>
            ReferenceSelector
        }

        /// <summary>The button's function.</summary>
        public ButtonFunction Function { get; set; }
    }
}
