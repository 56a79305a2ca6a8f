namespace BizRules
{
    /// <summary>Enum values for the Repository operations.</summary>
    public enum RepositoryOperation
    {
        /// <summary>Represents the Created operation.</summary>
        Created,

        /// <summary>Represents the Retrieved operation.</summary>
        Retrieved,

        /// <summary>Represents the Saving operation.</summary>
        Saving,

        /// <summary>Represents the Saved operation.</summary>
        Saved,

        /// <summary>Represents the Deleting operation.</summary>
        Deleting,

        /// <summary>Represents the Deleted operation.</summary>
        Deleted,
    }
}
