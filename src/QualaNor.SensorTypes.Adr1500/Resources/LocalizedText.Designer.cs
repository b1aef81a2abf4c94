using System.Globalization;
using System.Resources;

namespace QualaNor.SensorTypes.Adr1500.Resources
{
	[global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "18.0.0.0")]
	[global::System.Diagnostics.DebuggerNonUserCodeAttribute]
	public class LocalizedText
	{
		private static global::System.Resources.ResourceManager resourceMan;

		private static CultureInfo resourceCulture;

		[global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
		public static ResourceManager ResourceManager
		{
			get
			{
				if (object.ReferenceEquals(resourceMan, null))
				{
					ResourceManager resourceManager = new ResourceManager("QualaNor.SensorTypes.Adr1500.Resources.LocalizedText", typeof(LocalizedText).Assembly);
					resourceMan = resourceManager;
				}
				return resourceMan;
			}
		}

		[global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
		public static CultureInfo Culture
		{
			get
			{
				return resourceCulture;
			}
			set
			{
				resourceCulture = value;
			}
		}

		public static string AlarmLevel
		{
			get
			{
				return ResourceManager.GetString("AlarmLevel", resourceCulture);
			}
		}

		public static string AlarmType
		{
			get
			{
				return ResourceManager.GetString("AlarmType", resourceCulture);
			}
		}

		public static string CalibrationFactor
		{
			get
			{
				return ResourceManager.GetString("CalibrationFactor", resourceCulture);
			}
		}

		public static string Concentration
		{
			get
			{
				return ResourceManager.GetString("Concentration", resourceCulture);
			}
		}

		public static string FlowRate
		{
			get
			{
				return ResourceManager.GetString("FlowRate", resourceCulture);
			}
		}

		public static string Pressure
		{
			get
			{
				return ResourceManager.GetString("Pressure", resourceCulture);
			}
		}

		public static string PumpVoltage
		{
			get
			{
				return ResourceManager.GetString("PumpVoltage", resourceCulture);
			}
		}

		public static string RelativeHumidity
		{
			get
			{
				return ResourceManager.GetString("RelativeHumidity", resourceCulture);
			}
		}

		public static string RhCorrect
		{
			get
			{
				return ResourceManager.GetString("RhCorrect", resourceCulture);
			}
		}

		public static string ScatteringCoefficient
		{
			get
			{
				return ResourceManager.GetString("ScatteringCoefficient", resourceCulture);
			}
		}

		internal LocalizedText()
		{
		}
	}
}
