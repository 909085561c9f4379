/*
 * Exposes the four cross-stamp settings through ICrossStampConfigure by forwarding each get and
 * set to an internal CrossStampConfig, so changes land directly in that object.
 */
namespace SynoVel
{
	public class CrossStampConfigure : ICrossStampConfigure
	{
		public Helper.ImageCutMode Mode
		{
			get { return Config.Mode;}
			set { Config.Mode = value;}
		}

		public double XPercent
		{
			get { return Config.XPercent; }
			set { Config.XPercent = value;}
		}

		public double YPercent
		{
			get { return Config.YPercent; }
			set { Config.YPercent = value;}
		}

		public double FirstPercent
		{
			get { return Config.FirstPercent; }
			set { Config.FirstPercent = value;}
		}

		/// <summary>
		/// Internal, so only this assembly can attach the settings object; it must be assigned
		/// before any public property is used, or every access throws.
		/// </summary>
		internal CrossStampConfig Config { get; set; }
	}
}
