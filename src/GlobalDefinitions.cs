namespace SOLRINOR
{
    /// <summary>
    /// Definitions shared across the wizards.
    /// </summary>
    public static class GlobalDefinitions
    {
        /// <summary>
        /// Kinds of object a batch import brings in, as cdmBatchAddWizardBaseClass.ObjectType values.
        /// </summary>
        public static class ContentDmObject
        {
            public const cdmBatchAddWizardBaseClass.EnumObjectType Compound = cdmBatchAddWizardBaseClass.EnumObjectType.Compound;
        }
    }
}
