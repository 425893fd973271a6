namespace Mars.quariVia.Ps.Gui.Properties
{
	[global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
	[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
	[global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
	internal class Resources
	{
		private static global::System.Resources.ResourceManager resourceMan;
		private static global::System.Globalization.CultureInfo resourceCulture;

		[global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
		internal Resources()
		{
		}

		[global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
		internal static global::System.Resources.ResourceManager ResourceManager
		{
			get
			{
				if (object.ReferenceEquals(resourceMan, null))
				{
					global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Mars.quariVia.Ps.Gui.Properties.Resources", typeof(Resources).Assembly);
					resourceMan = temp;
				}
				return resourceMan;
			}
		}

		[global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
		internal static global::System.Globalization.CultureInfo Culture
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

		internal static string Camera_ErrorLowBatteryLevel
		{
			get
			{
				return ResourceManager.GetString("Camera_ErrorLowBatteryLevel", resourceCulture);
			}
		}

		internal static string Camera_ErrorOldPSModule
		{
			get
			{
				return ResourceManager.GetString("Camera_ErrorOldPSModule", resourceCulture);
			}
		}

		internal static string Camera_IncorrectCameraMode
		{
			get
			{
				return ResourceManager.GetString("Camera_IncorrectCameraMode", resourceCulture);
			}
		}

		internal static string Camera_IncorrectCameraModeExt
		{
			get
			{
				return ResourceManager.GetString("Camera_IncorrectCameraModeExt", resourceCulture);
			}
		}

		internal static string Main_DisableManualZoom
		{
			get
			{
				return ResourceManager.GetString("Main_DisableManualZoom", resourceCulture);
			}
		}

		internal static string Main_ZoomOptions
		{
			get
			{
				return ResourceManager.GetString("Main_ZoomOptions", resourceCulture);
			}
		}

		internal static string NoFreeDiskSpace
		{
			get
			{
				return ResourceManager.GetString("NoFreeDiskSpace", resourceCulture);
			}
		}

		internal static System.Drawing.Icon PS_icon_capture
		{
			get
			{
				object obj = ResourceManager.GetObject("PS_icon_capture", resourceCulture);
				return ((System.Drawing.Icon)(obj));
			}
		}

		internal static System.Drawing.Icon PS_icon_id
		{
			get
			{
				object obj = ResourceManager.GetObject("PS_icon_id", resourceCulture);
				return ((System.Drawing.Icon)(obj));
			}
		}

		internal static string Status_IncorrectMode
		{
			get
			{
				return ResourceManager.GetString("Status_IncorrectMode", resourceCulture);
			}
		}

		internal static string Status_NoFreeDiskSpace
		{
			get
			{
				return ResourceManager.GetString("Status_NoFreeDiskSpace", resourceCulture);
			}
		}

		internal static string ZoomButtonText
		{
			get
			{
				return ResourceManager.GetString("ZoomButtonText", resourceCulture);
			}
		}

		internal static string ZoomMenuText_Half
		{
			get
			{
				return ResourceManager.GetString("ZoomMenuText_Half", resourceCulture);
			}
		}

		internal static string ZoomMenuText_Max
		{
			get
			{
				return ResourceManager.GetString("ZoomMenuText_Max", resourceCulture);
			}
		}

		internal static string ZoomMenuText_Reset
		{
			get
			{
				return ResourceManager.GetString("ZoomMenuText_Reset", resourceCulture);
			}
		}
	}
}
