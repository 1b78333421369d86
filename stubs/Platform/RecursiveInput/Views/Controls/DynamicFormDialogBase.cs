// Stand-in for Velranex.RecursiveInput's base class of the dialogs that show a form tree.
using Microsoft.AspNetCore.Components;

namespace Velranex.RecursiveInput.Views.Controls
{
    /// <summary>
    /// A dialog that shows a form tree; <typeparamref name="TDelegate"/> is the type of its button
    /// callback.
    /// </summary>
    public abstract class DynamicFormDialogBase<TDelegate> : ComponentBase
    {
        /// <summary>Whether the inputs are disabled.</summary>
        [Parameter]
        public bool Disabled { get; set; }

        /// <summary>Whether the tree's structure is locked.</summary>
        [Parameter]
        public bool ReadOnly { get; set; }
    }
}
