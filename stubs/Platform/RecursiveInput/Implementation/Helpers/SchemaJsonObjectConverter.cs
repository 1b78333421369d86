// Stand-in for Velranex.RecursiveInput's converter between a form tree's inputs and a form's data.
using System.Text.Json.Nodes;
using Velranex.RecursiveInput.Models.AbstractBases;
using Velranex.RecursiveInput.Models.InputComponents;
using Velranex.RecursiveInput.Models.LayoutComponents;

namespace Velranex.RecursiveInput.Implementation.Helpers
{
    /// <summary>
    /// Moves input values between a form tree and a JSON object keyed by input key.
    /// </summary>
    public static class SchemaJsonObjectConverter
    {
        /// <summary>The text inputs of a tree, in order.</summary>
        public static IEnumerable<TextInputComponent> GetInputs(SchemaComponentBase schema) => schema switch
        {
            TextInputComponent input => new[] { input },
            GroupComponent group => group.Children.SelectMany(GetInputs),
            _ => Enumerable.Empty<TextInputComponent>()
        };

        /// <summary>The values of a tree's inputs, keyed by input key.</summary>
        public static JsonObject CreateInstanceDataFromSchema(SchemaComponentBase schema)
        {
            var data = new JsonObject();
            foreach (var input in GetInputs(schema))
            {
                data[input.Key] = input.Value;
            }
            return data;
        }

        /// <summary>Puts a form's values into the inputs of a tree.</summary>
        public static void FillSchemaFromInstanceData(SchemaComponentBase schema, JsonObject data)
        {
            foreach (var input in GetInputs(schema))
            {
                if (data?[input.Key] is JsonValue value)
                {
                    input.Value = value.ToString();
                }
            }
        }
    }
}
