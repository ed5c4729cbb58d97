/*
 * Keeps one font setting for the panel's text: face with size and style, colour, weight, character
 * set and pitch. It starts as 10-point Arial, black, normal weight, ANSI and default pitch. Each
 * setter stores a new value and raises PropertyChanged with the enum member that names that
 * setting. A setter does nothing when the value equals the stored one. The expandable converter
 * lets a property grid open the setting into these five entries.
 */
using System;
using System.ComponentModel;
using System.Drawing;

namespace GLAPPanel
{
	// Names the font setting that changed
	public class Font2DTypePropertyEventArgs : EventArgs
	{
		private mcFont2DTypeProperty m_property;

		public Font2DTypePropertyEventArgs(mcFont2DTypeProperty property)
		{
			m_property = property;
		}

		public mcFont2DTypeProperty Property
		{
			get
			{
				return m_property;
			}
		}
	}

	///////////////////////////////////////////////////////////
	/// <summary>
	///		Font setting of the 2D bitmap font and the 3D outline font
	/// </summary>
	///////////////////////////////////////////////////////////
	[TypeConverter(typeof(ExpandableObjectConverter))]
	public class HKCFont2DType
	{
		private System.Drawing.Font m_font;
		private System.Drawing.Color m_color;
		private FONTBOLD m_bold;
		private FONTCHARSET m_charset;
		private FONTPITCH m_pitch;

		[Description("Indicates that a font setting has changed")]
		public event Font2DTypePropertyEventHandler PropertyChanged;

		public HKCFont2DType()
		{
			m_font = new System.Drawing.Font("Arial", 10.0f);
			m_color = System.Drawing.Color.Black;
			m_bold = FONTBOLD.NORMAL;
			m_charset = FONTCHARSET.ANSI_SET;
			m_pitch = FONTPITCH.DEFAULT;
		}

		[Description("Font face, size and style")]
		public System.Drawing.Font Font
		{
			get
			{
				return m_font;
			}

			set
			{
				// object.Equals accepts null on either side and uses Font's own equality, so
				// assigning an equal new Font raises no event.
				if(!object.Equals(m_font, value))
				{
					m_font = value;
					OnPropertyChanged(mcFont2DTypeProperty.Font);
				}
			}
		}

		[Description("Font color")]
		public System.Drawing.Color Color
		{
			get
			{
				return m_color;
			}

			set
			{
				if(m_color!=value)
				{
					m_color = value;
					OnPropertyChanged(mcFont2DTypeProperty.Color);
				}
			}
		}

		[Description("Font weight"), DefaultValue(FONTBOLD.NORMAL)]
		public FONTBOLD Bold
		{
			get
			{
				return m_bold;
			}

			set
			{
				if(m_bold!=value)
				{
					m_bold = value;
					OnPropertyChanged(mcFont2DTypeProperty.Bold);
				}
			}
		}

		[Description("Font character set"), DefaultValue(FONTCHARSET.ANSI_SET)]
		public FONTCHARSET Charset
		{
			get
			{
				return m_charset;
			}

			set
			{
				if(m_charset!=value)
				{
					m_charset = value;
					OnPropertyChanged(mcFont2DTypeProperty.Charset);
				}
			}
		}

		[Description("Font pitch"), DefaultValue(FONTPITCH.DEFAULT)]
		public FONTPITCH Pitch
		{
			get
			{
				return m_pitch;
			}

			set
			{
				if(m_pitch!=value)
				{
					m_pitch = value;
					OnPropertyChanged(mcFont2DTypeProperty.Pitch);
				}
			}
		}

		/// <summary>
		/// The event is raised with this object as sender; a listener learns only which setting
		/// changed and reads the new value from the sender.
		/// </summary>
		protected void OnPropertyChanged(mcFont2DTypeProperty property)
		{
			if(this.PropertyChanged != null)
				this.PropertyChanged(this, new Font2DTypePropertyEventArgs(property));
		}
	}
}
