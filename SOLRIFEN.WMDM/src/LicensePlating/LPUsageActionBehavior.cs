namespace SOLRIFEN.WMDM.LicensePlating
{
    /// <summary>
    /// All the different kinds of license plate udpate behaviors.
    /// <list type="table">
    /// <listheader>
    /// <term>behavior</term>
    /// <description>What it means</description>
    /// </listheader>
    /// <item>
    /// <term>CreateNewLP</term>
    /// <description>Create a new license plate.</description>
    /// </item>
    /// <item>
    /// <term>RemoveExcess</term>
    /// <description>Remove the difference in the license plate's quantity.</description>
    /// </item>
    /// <item>
    /// <term>UnbuildLP</term>
    /// <description>Unbuild the entire license palte.</description>
    /// </item>
    /// <item>
    /// <term>RemoveUsedPortion</term>
    /// <description>Remove the LP's used portion.</description>
    /// </item>
    /// </list>
    /// </summary>
    public enum LPUsageActionBehavior
	{
		/// <summary>
		/// Members are numbered from 0 in declaration order, so inserting or reordering renumbers
		/// later members. An unassigned value of this type reads as CreateNewLP.
		/// </summary>
		CreateNewLP,
		RemoveExcess,
		UnbuildLP,
		RemoveUsedPortion
    }
}
