// Stand-in for Velranex.Core's entity base class.
namespace Velranex.Core.Models.General.BaseClasses
{
    /// <summary>
    /// An entity stored by a backend.
    /// </summary>
    public class EntityBase
    {
        /// <summary>Identifier of the entity.</summary>
        public int EntryId { get; set; }
    }
}
