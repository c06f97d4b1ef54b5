namespace FenveNix
{
	/// <summary>
	/// What a setup does: install a new site, upgrade one, or add a module to one.
	/// </summary>
	public enum SetupType
	{
		/// <summary>A new site with the current product.</summary>
		InstallLeeLoo,
		/// <summary>An upgrade of a site of the current product.</summary>
		UpgradeLeeLoo,
		/// <summary>An upgrade of a site of the earlier product (3.x), kept in the registry.</summary>
		Upgrade,
		/// <summary>A module package installed into a site.</summary>
		AddOrRemoveModule
	}
}
