namespace WaterLink_Spin {
	/// <summary>
	/// One entry of the server's software version list: the latest version for a version code and
	/// the path of its installer.
	/// </summary>
	public class VersionBundle {
		public string version {get; set;}
		public string path {get; set;}
	}
}
