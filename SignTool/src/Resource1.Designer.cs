namespace SignTool
{
	#region Resources

	[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
	[global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
	[global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "2.0.0.0")]
	internal class Resource1
	{

		private static global::System.Resources.ResourceManager resourceMan;

		private static global::System.Globalization.CultureInfo resourceCulture;

		[global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
		internal Resource1()
		{
		}

		/// <summary>
		///  Returns the cached ResourceManager instance used by this class.
		///</summary>
		[global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
		internal static global::System.Resources.ResourceManager ResourceManager
		{
			get
			{
				// The manager is created lazily on first use. There is no lock, so two threads may
				// each create one; the last one assigned is kept and both behave the same.
				if ((object.ReferenceEquals(resourceMan, null)))
				{
					// The base name must match the embedded resource name "SignTool.Resource1",
					// otherwise every lookup fails at runtime.
					global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("SignTool.Resource1", typeof(Resource1).Assembly);
					resourceMan = temp;
				}
				return resourceMan;
			}
		}

		/// <summary>
		///  Overrides the current thread's CurrentUICulture property for all
		///  resource lookups using this strongly typed resource class.
		///</summary>
		[global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
		internal static global::System.Globalization.CultureInfo Culture
		{
			get
			{
				// A null Culture means lookups use the current thread's CurrentUICulture.
				return resourceCulture;
			}
			set
			{
				resourceCulture = value;
			}
		}

		/// <summary>
		///  Looks up a localized resource of type System.Drawing.Icon.
		///</summary>
		internal static System.Drawing.Icon App
		{
			get
			{
				// GetObject returns null for a missing name, and the cast passes null through, so
				// callers receive null rather than an exception.
				object obj = ResourceManager.GetObject("App", resourceCulture);
				return ((System.Drawing.Icon)(obj));
			}
		}

		/// <summary>
		///  Looks up a localized resource of type System.Drawing.Bitmap.
		///</summary>
		internal static System.Drawing.Bitmap Attachment
		{
			get
			{
				object obj = ResourceManager.GetObject("Attachment", resourceCulture);
				return ((System.Drawing.Bitmap)(obj));
			}
		}

		/// <summary>
		///  Looks up a localized resource of type System.Drawing.Bitmap.
		///</summary>
		internal static System.Drawing.Bitmap Checkbox
		{
			get
			{
				object obj = ResourceManager.GetObject("Checkbox", resourceCulture);
				return ((System.Drawing.Bitmap)(obj));
			}
		}

		/// <summary>
		///  Looks up a localized resource of type System.Drawing.Bitmap.
		///</summary>
		internal static System.Drawing.Bitmap Checkbox_16x16
		{
			get
			{
				object obj = ResourceManager.GetObject("Checkbox_16x16", resourceCulture);
				return ((System.Drawing.Bitmap)(obj));
			}
		}

		/// <summary>
		///  Looks up a localized resource of type System.Drawing.Icon.
		///</summary>
		internal static System.Drawing.Icon Checkbox1
		{
			get
			{
				object obj = ResourceManager.GetObject("Checkbox1", resourceCulture);
				return ((System.Drawing.Icon)(obj));
			}
		}

		/// <summary>
		///  Looks up a localized resource of type System.Drawing.Bitmap.
		///</summary>
		internal static System.Drawing.Bitmap Combobox
		{
			get
			{
				object obj = ResourceManager.GetObject("Combobox", resourceCulture);
				return ((System.Drawing.Bitmap)(obj));
			}
		}

		/// <summary>
		///  Looks up a localized resource of type System.Drawing.Bitmap.
		///</summary>
		internal static System.Drawing.Bitmap Combobox_16x16
		{
			get
			{
				object obj = ResourceManager.GetObject("Combobox_16x16", resourceCulture);
				return ((System.Drawing.Bitmap)(obj));
			}
		}

		/// <summary>
		///  Looks up a localized resource of type System.Drawing.Icon.
		///</summary>
		internal static System.Drawing.Icon Combobox1
		{
			get
			{
				object obj = ResourceManager.GetObject("Combobox1", resourceCulture);
				return ((System.Drawing.Icon)(obj));
			}
		}

		/// <summary>
		///  Looks up a localized resource of type System.Drawing.Bitmap.
		///</summary>
		internal static System.Drawing.Bitmap Comments
		{
			get
			{
				object obj = ResourceManager.GetObject("Comments", resourceCulture);
				return ((System.Drawing.Bitmap)(obj));
			}
		}

		/// <summary>
		///  Looks up a localized resource of type System.Drawing.Icon.
		///</summary>
		internal static System.Drawing.Icon Comments16X16
		{
			get
			{
				object obj = ResourceManager.GetObject("Comments16X16", resourceCulture);
				return ((System.Drawing.Icon)(obj));
			}
		}

		/// <summary>
		///  Looks up a localized resource of type System.Drawing.Bitmap.
		///</summary>
		internal static System.Drawing.Bitmap Corrupt
		{
			get
			{
				object obj = ResourceManager.GetObject("Corrupt", resourceCulture);
				return ((System.Drawing.Bitmap)(obj));
			}
		}

		/// <summary>
		///  Looks up a localized resource of type System.Drawing.Bitmap.
		///</summary>
		internal static System.Drawing.Bitmap DeleteField
		{
			get
			{
				object obj = ResourceManager.GetObject("DeleteField", resourceCulture);
				return ((System.Drawing.Bitmap)(obj));
			}
		}

		/// <summary>
		///  Looks up a localized resource of type System.Drawing.Icon.
		///</summary>
		internal static System.Drawing.Icon DeleteField1
		{
			get
			{
				object obj = ResourceManager.GetObject("DeleteField1", resourceCulture);
				return ((System.Drawing.Icon)(obj));
			}
		}

		/// <summary>
		///  Looks up a localized resource of type System.Drawing.Bitmap.
		///</summary>
		internal static System.Drawing.Bitmap Erase
		{
			get
			{
				object obj = ResourceManager.GetObject("Erase", resourceCulture);
				return ((System.Drawing.Bitmap)(obj));
			}
		}

		/// <summary>
		///  Looks up a localized resource of type System.Drawing.Bitmap.
		///</summary>
		internal static System.Drawing.Bitmap Information
		{
			get
			{
				object obj = ResourceManager.GetObject("Information", resourceCulture);
				return ((System.Drawing.Bitmap)(obj));
			}
		}

		/// <summary>
		///  Looks up a localized resource of type System.Drawing.Icon.
		///</summary>
		internal static System.Drawing.Icon InsertComment
		{
			get
			{
				object obj = ResourceManager.GetObject("InsertComment", resourceCulture);
				return ((System.Drawing.Icon)(obj));
			}
		}

		/// <summary>
		///  Looks up a localized resource of type System.Drawing.Bitmap.
		///</summary>
		internal static System.Drawing.Bitmap Left1
		{
			get
			{
				object obj = ResourceManager.GetObject("Left1", resourceCulture);
				return ((System.Drawing.Bitmap)(obj));
			}
		}

		/// <summary>
		///  Looks up a localized resource of type System.Drawing.Bitmap.
		///</summary>
		internal static System.Drawing.Bitmap Left2
		{
			get
			{
				object obj = ResourceManager.GetObject("Left2", resourceCulture);
				return ((System.Drawing.Bitmap)(obj));
			}
		}

		/// <summary>
		///  Looks up a localized resource of type System.Drawing.Bitmap.
		///</summary>
		internal static System.Drawing.Bitmap Listbox
		{
			get
			{
				object obj = ResourceManager.GetObject("Listbox", resourceCulture);
				return ((System.Drawing.Bitmap)(obj));
			}
		}

		/// <summary>
		///  Looks up a localized resource of type System.Drawing.Bitmap.
		///</summary>
		internal static System.Drawing.Bitmap Listbox_16x16
		{
			get
			{
				object obj = ResourceManager.GetObject("Listbox_16x16", resourceCulture);
				return ((System.Drawing.Bitmap)(obj));
			}
		}

		/// <summary>
		///  Looks up a localized resource of type System.Drawing.Icon.
		///</summary>
		internal static System.Drawing.Icon Listbox1
		{
			get
			{
				object obj = ResourceManager.GetObject("Listbox1", resourceCulture);
				return ((System.Drawing.Icon)(obj));
			}
		}

		/// <summary>
		///  Looks up a localized resource of type System.Drawing.Bitmap.
		///</summary>
		internal static System.Drawing.Bitmap Lock
		{
			get
			{
				object obj = ResourceManager.GetObject("Lock", resourceCulture);
				return ((System.Drawing.Bitmap)(obj));
			}
		}

		/// <summary>
		///  Looks up a localized resource of type System.Drawing.Icon.
		///</summary>
		internal static System.Drawing.Icon Lock1
		{
			get
			{
				object obj = ResourceManager.GetObject("Lock1", resourceCulture);
				return ((System.Drawing.Icon)(obj));
			}
		}

		/// <summary>
		///  Looks up a localized resource of type System.Drawing.Bitmap.
		///</summary>
		internal static System.Drawing.Bitmap Open
		{
			get
			{
				object obj = ResourceManager.GetObject("Open", resourceCulture);
				return ((System.Drawing.Bitmap)(obj));
			}
		}

		/// <summary>
		///  Looks up a localized resource of type System.Drawing.Bitmap.
		///</summary>
		internal static System.Drawing.Bitmap Pencil
		{
			get
			{
				object obj = ResourceManager.GetObject("Pencil", resourceCulture);
				return ((System.Drawing.Bitmap)(obj));
			}
		}

		/// <summary>
		///  Looks up a localized resource of type System.Drawing.Bitmap.
		///</summary>
		internal static System.Drawing.Bitmap Print
		{
			get
			{
				object obj = ResourceManager.GetObject("Print", resourceCulture);
				return ((System.Drawing.Bitmap)(obj));
			}
		}

		/// <summary>
		///  Looks up a localized resource of type System.Drawing.Bitmap.
		///</summary>
		internal static System.Drawing.Bitmap PrintPreview
		{
			get
			{
				object obj = ResourceManager.GetObject("PrintPreview", resourceCulture);
				return ((System.Drawing.Bitmap)(obj));
			}
		}

		/// <summary>
		///  Looks up a localized resource of type System.Drawing.Icon.
		///</summary>
		internal static System.Drawing.Icon PrintPreview1
		{
			get
			{
				object obj = ResourceManager.GetObject("PrintPreview1", resourceCulture);
				return ((System.Drawing.Icon)(obj));
			}
		}

		/// <summary>
		///  Looks up a localized resource of type System.Drawing.Bitmap.
		///</summary>
		internal static System.Drawing.Bitmap Questionmark
		{
			get
			{
				object obj = ResourceManager.GetObject("Questionmark", resourceCulture);
				return ((System.Drawing.Bitmap)(obj));
			}
		}

		/// <summary>
		///  Looks up a localized resource of type System.Drawing.Bitmap.
		///</summary>
		internal static System.Drawing.Bitmap Radiobutton
		{
			get
			{
				object obj = ResourceManager.GetObject("Radiobutton", resourceCulture);
				return ((System.Drawing.Bitmap)(obj));
			}
		}

		/// <summary>
		///  Looks up a localized resource of type System.Drawing.Bitmap.
		///</summary>
		internal static System.Drawing.Bitmap Radiobutton_16x16
		{
			get
			{
				object obj = ResourceManager.GetObject("Radiobutton_16x16", resourceCulture);
				return ((System.Drawing.Bitmap)(obj));
			}
		}

		/// <summary>
		///  Looks up a localized resource of type System.Drawing.Icon.
		///</summary>
		internal static System.Drawing.Icon Radiobutton1
		{
			get
			{
				object obj = ResourceManager.GetObject("Radiobutton1", resourceCulture);
				return ((System.Drawing.Icon)(obj));
			}
		}

		/// <summary>
		///  Looks up a localized resource of type System.Drawing.Bitmap.
		///</summary>
		internal static System.Drawing.Bitmap Right1
		{
			get
			{
				object obj = ResourceManager.GetObject("Right1", resourceCulture);
				return ((System.Drawing.Bitmap)(obj));
			}
		}

		/// <summary>
		///  Looks up a localized resource of type System.Drawing.Bitmap.
		///</summary>
		internal static System.Drawing.Bitmap Right2
		{
			get
			{
				object obj = ResourceManager.GetObject("Right2", resourceCulture);
				return ((System.Drawing.Bitmap)(obj));
			}
		}

		/// <summary>
		///  Looks up a localized resource of type System.Drawing.Bitmap.
		///</summary>
		internal static System.Drawing.Bitmap Save
		{
			get
			{
				object obj = ResourceManager.GetObject("Save", resourceCulture);
				return ((System.Drawing.Bitmap)(obj));
			}
		}

		/// <summary>
		///  Looks up a localized resource of type System.Drawing.Bitmap.
		///</summary>
		internal static System.Drawing.Bitmap Settings
		{
			get
			{
				object obj = ResourceManager.GetObject("Settings", resourceCulture);
				return ((System.Drawing.Bitmap)(obj));
			}
		}

		/// <summary>
		///  Looks up a localized resource of type System.Drawing.Icon.
		///</summary>
		internal static System.Drawing.Icon settings1
		{
			get
			{
				object obj = ResourceManager.GetObject("settings1", resourceCulture);
				return ((System.Drawing.Icon)(obj));
			}
		}

		/// <summary>
		///  Looks up a localized resource of type System.Drawing.Bitmap.
		///</summary>
		internal static System.Drawing.Bitmap ShowComment
		{
			get
			{
				object obj = ResourceManager.GetObject("ShowComment", resourceCulture);
				return ((System.Drawing.Bitmap)(obj));
			}
		}

		/// <summary>
		///  Looks up a localized resource of type System.Byte[].
		///</summary>
		internal static byte[] SigExtractPublicKey
		{
			get
			{
				object obj = ResourceManager.GetObject("SigExtractPublicKey", resourceCulture);
				// Raw bytes are returned as stored, with no decoding.
				return ((byte[])(obj));
			}
		}

		/// <summary>
		///  Looks up a localized resource of type System.Drawing.Bitmap.
		///</summary>
		internal static System.Drawing.Bitmap Sign
		{
			get
			{
				object obj = ResourceManager.GetObject("Sign", resourceCulture);
				return ((System.Drawing.Bitmap)(obj));
			}
		}

		/// <summary>
		///  Looks up a localized resource of type System.Drawing.Bitmap.
		///</summary>
		internal static System.Drawing.Bitmap Signature
		{
			get
			{
				object obj = ResourceManager.GetObject("Signature", resourceCulture);
				return ((System.Drawing.Bitmap)(obj));
			}
		}

		/// <summary>
		///  Looks up a localized resource of type System.Drawing.Bitmap.
		///</summary>
		internal static System.Drawing.Bitmap Signature_16x16
		{
			get
			{
				object obj = ResourceManager.GetObject("Signature_16x16", resourceCulture);
				return ((System.Drawing.Bitmap)(obj));
			}
		}

		/// <summary>
		///  Looks up a localized resource of type System.Drawing.Icon.
		///</summary>
		internal static System.Drawing.Icon Signature1
		{
			get
			{
				object obj = ResourceManager.GetObject("Signature1", resourceCulture);
				return ((System.Drawing.Icon)(obj));
			}
		}

		/// <summary>
		///  Looks up a localized resource of type System.Drawing.Bitmap.
		///</summary>
		internal static System.Drawing.Bitmap Signatures
		{
			get
			{
				object obj = ResourceManager.GetObject("Signatures", resourceCulture);
				return ((System.Drawing.Bitmap)(obj));
			}
		}

		/// <summary>
		///  Looks up a localized resource of type System.Drawing.Bitmap.
		///</summary>
		internal static System.Drawing.Bitmap Textbox
		{
			get
			{
				object obj = ResourceManager.GetObject("Textbox", resourceCulture);
				return ((System.Drawing.Bitmap)(obj));
			}
		}

		/// <summary>
		///  Looks up a localized resource of type System.Drawing.Bitmap.
		///</summary>
		internal static System.Drawing.Bitmap Textbox_16x16
		{
			get
			{
				object obj = ResourceManager.GetObject("Textbox_16x16", resourceCulture);
				return ((System.Drawing.Bitmap)(obj));
			}
		}

		/// <summary>
		///  Looks up a localized resource of type System.Drawing.Icon.
		///</summary>
		internal static System.Drawing.Icon Textbox1
		{
			get
			{
				object obj = ResourceManager.GetObject("Textbox1", resourceCulture);
				return ((System.Drawing.Icon)(obj));
			}
		}

		/// <summary>
		///  Looks up a localized resource of type System.Drawing.Bitmap.
		///</summary>
		internal static System.Drawing.Bitmap unsigned
		{
			get
			{
				object obj = ResourceManager.GetObject("unsigned", resourceCulture);
				return ((System.Drawing.Bitmap)(obj));
			}
		}

		/// <summary>
		///  Looks up a localized resource of type System.Drawing.Bitmap.
		///</summary>
		internal static System.Drawing.Bitmap Valid
		{
			get
			{
				object obj = ResourceManager.GetObject("Valid", resourceCulture);
				return ((System.Drawing.Bitmap)(obj));
			}
		}

		/// <summary>
		///  Looks up a localized resource of type System.Drawing.Bitmap.
		///</summary>
		internal static System.Drawing.Bitmap Valid_Changes
		{
			get
			{
				object obj = ResourceManager.GetObject("Valid_Changes", resourceCulture);
				return ((System.Drawing.Bitmap)(obj));
			}
		}

		/// <summary>
		///  Looks up a localized resource of type System.Drawing.Bitmap.
		///</summary>
		internal static System.Drawing.Bitmap Zoomin
		{
			get
			{
				object obj = ResourceManager.GetObject("Zoomin", resourceCulture);
				return ((System.Drawing.Bitmap)(obj));
			}
		}

		/// <summary>
		///  Looks up a localized resource of type System.Drawing.Bitmap.
		///</summary>
		internal static System.Drawing.Bitmap Zoomout
		{
			get
			{
				object obj = ResourceManager.GetObject("Zoomout", resourceCulture);
				return ((System.Drawing.Bitmap)(obj));
			}
		}
	}
	#endregion
}
