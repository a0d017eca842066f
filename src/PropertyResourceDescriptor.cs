/*
 * Wraps another PropertyDescriptor so that a property grid shows glossary text. Description,
 * category and display name come from resource attributes, and fall back to the wrapped
 * descriptor's text when the attribute is missing, the glossary returns null, or the lookup
 * throws. Value access and type information pass through unchanged. IsReadOnly combines an
 * explicit flag with the state of the owning settings page.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Reflection;
using DSS.DssFormat;
using DSSLogger;
using GlossaryLibrary;

namespace DSS.App.FileDownloader
{
	#region PropertyResourceDescriptor
	public class PropertyResourceDescriptor : PropertyDescriptor
	{
		/// <summary>
		/// Receives every value operation, and supplies every fallback text.
		/// </summary>
		protected PropertyDescriptor oneProperty;
		private DssOptionItem optionItem = default( DssOptionItem );
		private bool hasOptionItem = false;
		private bool readOnly = false;
		/// <summary>
		/// Decides category numbering and extra read-only rules; when null, only readOnly and the
		/// wrapped descriptor decide.
		/// </summary>
		private PropertyBase propertyPage = null;

		private const string CategoryNumber1Text = "1. ";
		private const string CategoryNumber2Text = "2. ";

		#region public property
		public DssOptionItem OptionItem
		{
			get
			{
				return optionItem;
			}
			set
			{
				optionItem = value;
			}
		}

		public bool HasOptionItem
		{
			get
			{
				return hasOptionItem;
			}
			set
			{
				hasOptionItem = value;
			}
		}
		public bool ReadOnly
		{
			get
			{
				return readOnly;
			}
			set
			{
				readOnly = value;
			}
		}
		#endregion

		#region Override PropertyDescriptor
		public override Type ComponentType
		{
			get
			{
				return oneProperty.ComponentType;
			}
		}

		public override String Description
		{
			get
			{
				// The attribute indexer yields null when the property has no such attribute, which
				// selects the plain description.
				ResourceDescriptionAttribute resDescription = (ResourceDescriptionAttribute)oneProperty.Attributes[typeof ( ResourceDescriptionAttribute )];
				if ( resDescription == null )
				{
					return oneProperty.Description;
				}
				try
				{
					string description = Glossary.GetString ( resDescription.GlossaryID );
					if ( description != null )
					{
						return description;
					}
					else
					{
						return oneProperty.Description;
					}
				}
				catch ( Exception e )
				{
					DebugLogWritter.Error ( MethodInfo.GetCurrentMethod(), "Exception", e );
					return oneProperty.Description;
				}
			}
		}
		public override String Category
		{
			get
			{
				ResourceCategoryAttribute resCategory = (ResourceCategoryAttribute)oneProperty.Attributes[typeof ( ResourceCategoryAttribute )];
				if ( resCategory == null )
				{
					return oneProperty.Category;
				}
				try
				{
					string category = Glossary.GetStringWithTrimAmpersand ( resCategory.GlossaryID );
					if ( category != null )
					{
						// Numbering applies only to these four page types; every other page keeps
						// the bare localized category.
						if ( ( this.propertyPage as DownloadTrayProperty != null ) ||
							( this.propertyPage as DownloadFolderProperty != null ) ||
							( this.propertyPage as CustomFolderProperty != null ) ||
							( this.propertyPage as SubFolderProperty != null )
							)
						{
							// For example, a DownloadTrayProperty member tagged FolderSetting gets
							// "1. " placed before its localized category name.
							switch ( resCategory.GlossaryID )
							{
								case GlossaryID.FolderSetting:
									category = CategoryNumber1Text + category;
									break;
								case GlossaryID.FolderAutomation:
									category = CategoryNumber2Text + category;
									break;
								default:
									break;
							}
						}
						return category;
					}
					else
					{
						return oneProperty.Category;
					}

				}
				catch ( Exception e )
				{
					DebugLogWritter.Error ( MethodInfo.GetCurrentMethod(), "Exception", e );
					return oneProperty.Category;
				}
			}
		}
		public override bool IsReadOnly
		{
			get
			{
				// The explicit flag wins first, then a page whose EnablesParent is false, then the
				// page's own on/off switch.
				if ( this.readOnly == true )
				{
					return true;
				}
				if ( propertyPage != null )
				{
					if ( propertyPage.EnablesParent == false )
					{
						return true;
					}
					if ( this.propertyPage as DictationFolderProperty != null )
					{
						DictationFolderProperty property = this.propertyPage as DictationFolderProperty;
						// When a folder page is switched off, every row except Enabled is locked;
						// Enabled itself stays editable, or the page could never be switched back
						// on from the grid.
						if ( property.Enabled == PropertyBase.YesNo.No &&
							this.oneProperty.DisplayName != "Enabled" )
						{ // Since disabled
							return true;
						}
					}
					else if ( this.propertyPage as FormatConversionProperty != null )
					{
						FormatConversionProperty property = this.propertyPage as FormatConversionProperty;
						// The format conversion page works the same way, keeping only its
						// FormatConversionEnabled switch editable.
						if ( property.FormatConversionEnabled == PropertyBase.YesNo.No &&
							this.oneProperty.DisplayName != "FormatConversionEnabled" )
						{ // Since disabled
							return true;
						}
					}
				}
				// If no page rule applies, the wrapped descriptor decides.
				return oneProperty.IsReadOnly;
			}
		}
		public override Type PropertyType
		{
			get
			{
				return oneProperty.PropertyType;
			}
		}
		public override bool IsBrowsable
		{
			get
			{
				// Always returns false, whatever the wrapped property's Browsable attribute says.
				return false;
			}
		}
		public override String DisplayName
		{
			get
			{
				ResourceDisplayNameAttribute resDisplayName = (ResourceDisplayNameAttribute)oneProperty.Attributes[typeof ( ResourceDisplayNameAttribute )];
				if ( resDisplayName != null )
				{
					return GetDisplayName ( resDisplayName.GlossaryID );
				}
				return oneProperty.DisplayName;
			}
		}
		#endregion

		#region Constructor
		public PropertyResourceDescriptor( PropertyDescriptor desc, PropertyBase page )
			: base( desc )
		{
			// base(desc) copies the name and attributes, while this field keeps desc for
			// delegating calls.
			oneProperty = desc;
			hasOptionItem = false;
			readOnly = false;
			propertyPage = page;
		}
		#endregion

		#region Override methods
		/// <summary>
		/// Returning false hides the grid's reset command, but a direct ResetValue call is still
		/// forwarded.
		/// </summary>
		public override bool CanResetValue( Object component )
		{
			return false;
		}
		public override Object GetValue( Object component )
		{
			return oneProperty.GetValue ( component );
		}
		public override void ResetValue( Object component )
		{
			oneProperty.ResetValue ( component );
		}
		public override bool ShouldSerializeValue( Object component )
		{
			return oneProperty.ShouldSerializeValue ( component );
		}
		public override void SetValue( Object component, Object value )
		{
			oneProperty.SetValue ( component, value );
		}
		#endregion

		#region Private methods
		/// <summary>
		/// Looks up a trimmed glossary name by id, and falls back to the wrapped display name on
		/// null or on an exception, which is logged.
		/// </summary>
		private string GetDisplayName( int id )
		{
			try
			{
				string name = Glossary.GetStringWithTrimAmpersand ( id );
				if ( name != null )
				{
					return name;
				}
				else
				{
					return oneProperty.DisplayName;
				}
			}
			catch ( Exception e )
			{
				DebugLogWritter.Error ( MethodInfo.GetCurrentMethod(), "Exception", e );
				return oneProperty.DisplayName;
			}
		}
		#endregion
	}
	#endregion
}
