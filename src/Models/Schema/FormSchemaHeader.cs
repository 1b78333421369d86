using Velranex.Core.Models.General.BaseClasses;
using Velranex.Form.Shared;
using Velranex.RecursiveInput.Models.AbstractBases;

namespace Velranex.Form.Models.Schema
{
    /// <summary>
    /// A form template without its form tree.
    /// </summary>
    public class FormSchemaHeader : EntityBase
    {
        /// <summary>Title of the template (a localization key or plain text).</summary>
        public string Name { get; set; }

        /// <summary>Description of the template (a localization key or plain text).</summary>
        public string Description { get; set; }

        /// <summary>Version of the template.</summary>
        public int Version { get; set; }

        /// <summary>Kind of the template.</summary>
        public FormType Type { get; set; }

        /// <summary>How the template's finalized forms are evaluated; null when they are not.</summary>
        public FormSchemaEvaluation Evaluation { get; set; }
    }

    /// <summary>
    /// Evaluation settings of a template.
    /// </summary>
    public class FormSchemaEvaluation
    {
        /// <summary>How the finalized forms are evaluated.</summary>
        public EvaluationMethod EvaluationMethod { get; set; }
    }

    /// <summary>
    /// A form template with its form tree.
    /// </summary>
    public class FormSchema : FormSchemaHeader
    {
        /// <summary>Root of the form tree: labels, inputs and buttons.</summary>
        public SchemaComponentBase Schema { get; set; }
    }
}
