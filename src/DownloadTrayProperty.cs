/*
 * Exposes a download tray's folder settings to a property grid. Each override only calls the base
 * member, apart from the Path setter. The overrides exist to attach category, description,
 * browsability and converter attributes. PropertyResourceDescriptor reads the category and
 * description attributes to show localized text. For this type it prefixes FolderSetting members
 * with "1. " and FolderAutomation members with "2. ".
 */
using System.ComponentModel;

namespace DSS.App.FileDownloader
{
	#region Download Tray
	public class DownloadTrayProperty : DictationFolderProperty
	{
		#region public property
		[ResourceCategoryAttribute( GlossaryID.FolderSetting )]
		public override YesNo Enabled
		{
			get
			{
				return base.Enabled;
			}
			set
			{
				base.Enabled = value;
			}
		}

		[ResourceCategoryAttribute( GlossaryID.FolderSetting )]
		[ResourceDescriptionAttribute( 3402 )]
		public override string Name
		{
			get
			{
				return base.Name;
			}
			set
			{
				base.Name = value;
			}
		}
		[Browsable( true )]
		public override YesNo SynchronizeFolderName
		{
			get
			{
				return base.SynchronizeFolderName;
			}
			set
			{
				base.SynchronizeFolderName = value;
			}
		}
		[ResourceDescriptionAttribute( 3405 )]
		[ResourceCategoryAttribute( GlossaryID.FolderSetting )]
		[TypeConverter( typeof( PathSettingConverter ) )]
		[Browsable( true )]
		public override string Path
		{
			get
			{
				return base.Path;
			}
			set
			{
				// Every assigned path goes through RemoveContinuedSlashOrBackSlash before it is
				// stored, so the getter returns the normalized value rather than the typed one.
				base.Path = FolderNameAndPathChecker.RemoveContinuedSlashOrBackSlash( value );
			}
		}
		[ResourceDescriptionAttribute( 3407 )]
		[ResourceCategoryAttribute( GlossaryID.FolderSetting )]
		public override YesNo Encryption
		{
			get
			{
				return base.Encryption;
			}
			set
			{
				base.Encryption = value;
			}
		}

		[ResourceDescriptionAttribute( 3410 )]
		[Browsable( true )]
		[ResourceCategoryAttribute( GlossaryID.FolderAutomation )]
		public override YesNo AutoDownload
		{
			get
			{
				return base.AutoDownload;
			}
			set
			{
				base.AutoDownload = value;
			}
		}

		[ResourceCategoryAttribute( GlossaryID.FolderAutomation )]
		[Browsable( true )]
		[ResourceDescriptionAttribute( 3412 )]
		public override FormatConversionProperty FormatConversion
		{
			get
			{
				return base.FormatConversion;
			}
			set
			{
				base.FormatConversion = value;
			}
		}
		#endregion

		#region Call::Constructor Default
		/// <summary>
		/// The tray goes straight to the base class; this type keeps no state of its own.
		/// </summary>
		public DownloadTrayProperty( DownloadTray folder ) : base( folder ) { }
		#endregion
	}
	#endregion
}
