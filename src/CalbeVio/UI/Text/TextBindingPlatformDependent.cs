/*
 * Uses the same rendering path as TextBinding: a localisation key or a format pattern, with up to
 * three direct or data-bound parameters. The difference is that the specification and the
 * inspector parameters come from one of several serialized inspector blocks. GetBindingForPlatform
 * is consulted on every access to them, so whichever block it returns at that moment is the one
 * read or written. Runtime parameter objects set through UpdateBinding are used whenever the
 * selected block's slot is null. Data-bound parameters register UpdateText with
 * DataBindingManager, so the text follows changes to the bound values.
 */
using System;
using UnityEngine;
using System.Text;
using CalbeVio.UI.DataBinding;
using CalbeVio.Singleton;
using UnityEngine.UI;

namespace CalbeVio.UI.Text
{
	public class TextBindingPlatformDependent : MonoBehaviour
	{
		[SerializeField]
		protected TextBindingInspector Binding;

		[SerializeField]
		protected TextBindingInspector BindingTVOS;

		[SerializeField]
		protected TextBindingInspector BindingIOS;

		[SerializeField]
		protected TextBindingInspector BindingAmazonDevice;

		[SerializeField]
		protected TextBindingInspector BindingAmazonTV;

		[SerializeField]
		protected TextBindingInspector BindingGooglePlayDevice;

		[SerializeField]
		protected TextBindingInspector BindingGooglePlayTV;

		[SerializeField]
		protected Boolean ConsiderLinebreak = true;

		/// <summary>
		/// Returns the Google Play device block when it exists and has a non-empty Value; in every
		/// other case, the default Binding block is returned. The other platform blocks are not
		/// consulted here.
		/// </summary>
		protected TextBindingInspector GetBindingForPlatform()
		{
			if (BindingGooglePlayDevice != null && !BindingGooglePlayDevice.IsUnused)
			{
				return BindingGooglePlayDevice;
			}
			return Binding;
		}

		protected TextBindingSpecification BindingSpecification
		{
			get { return GetBindingForPlatform().BindingSpecification; }
			set { GetBindingForPlatform().BindingSpecification = value; }
		}

		protected UnityEngine.UI.Text Text;

		/// <summary>
		/// Runtime parameters set by UpdateBinding; each is used only when the matching inspector
		/// slot of the selected block is null.
		/// </summary>
		protected TextBindingParameter Parameter1Object;

		protected TextBindingParameter Parameter2Object;

		protected TextBindingParameter Parameter3Object;

		/// <summary>
		/// The selected block's inspector slot wins over the runtime object.
		/// </summary>
		private TextBindingParameterBase GetParameter1()
		{
			return Parameter1 == null ? Parameter1Object : (TextBindingParameterBase)Parameter1;
		}

		private TextBindingParameterBase GetParameter2()
		{
			return Parameter2 == null ? Parameter2Object : (TextBindingParameterBase)Parameter2;
		}

		private TextBindingParameterBase GetParameter3()
		{
			return Parameter3 == null ? Parameter3Object : (TextBindingParameterBase)Parameter3;
		}

		protected TextBindingStringParameter Parameter1
		{
			get { return GetBindingForPlatform().Parameter1; }
			set { GetBindingForPlatform().Parameter1 = value; }
		}

		protected TextBindingStringParameter Parameter2
		{
			get { return GetBindingForPlatform().Parameter2; }
			set { GetBindingForPlatform().Parameter2 = value; }
		}

		protected TextBindingStringParameter Parameter3
		{
			get { return GetBindingForPlatform().Parameter3; }
			set { GetBindingForPlatform().Parameter3 = value; }
		}

		/// <summary>
		/// Converts string parameters into runtime objects by copying value and type, leaves null
		/// arguments as null, then delegates to the object overload.
		/// </summary>
		public void UpdateBinding(TextBindingSpecification newBindingSpecification, TextBindingStringParameter parameter1 = null, TextBindingStringParameter parameter2 = null, TextBindingStringParameter parameter3 = null)
		{
			TextBindingParameter parameter11 = parameter1 == null ? null : new TextBindingParameter
			{
				Parameter = parameter1.Parameter,
				Type = parameter1.Type,
			};
			TextBindingParameter parameter21 = parameter2 == null ? null : new TextBindingParameter
			{
				Parameter = parameter2.Parameter,
				Type = parameter2.Type,
			};
			TextBindingParameter parameter31 = parameter3 == null ? null : new TextBindingParameter
			{
				Parameter = parameter3.Parameter,
				Type = parameter3.Type,
			};
			UpdateBinding(newBindingSpecification, parameter11, parameter21, parameter31);
		}

		public void UpdateBinding(TextBindingSpecification newBindingSpecification, TextBindingParameter parameter1 = null, TextBindingParameter parameter2 = null, TextBindingParameter parameter3 = null)
		{
			// Listeners are detached using the old parameters before they are replaced, because
			// their raw values are the listener keys.
			DisconnectChangeListener(Parameter1);
			DisconnectChangeListener(Parameter2);
			DisconnectChangeListener(Parameter3);
			DisconnectChangeListener(Parameter1Object);
			DisconnectChangeListener(Parameter2Object);
			DisconnectChangeListener(Parameter3Object);

			ConnectChangeListener(parameter1);
			ConnectChangeListener(parameter2);
			ConnectChangeListener(parameter3);

			// The specification is assigned before the slots are cleared, so the clearing goes to
			// whichever block GetBindingForPlatform selects once the new Value is in place. For
			// example, assigning an empty Value to the Google Play device block makes that block
			// unused, and the default block's parameters are then the ones cleared.
			BindingSpecification = newBindingSpecification;
			Parameter1Object = parameter1;
			Parameter2Object = parameter2;
			Parameter3Object = parameter3;

			// Nulling the inspector slots hands rendering over to the runtime objects just stored.
			Parameter3 = null;
			Parameter2 = null;
			Parameter1 = null;

			UpdateText();
		}

		private void SetText(String text)
		{
			if (ConsiderLinebreak && !String.IsNullOrEmpty(text))
			{
				// Literal backslash-n becomes a line break, so Score\nLevel shows on two lines; a
				// null text becomes empty.
				text = text.Replace("\\n", "\n");
			}

			Text.text = text ?? String.Empty;
		}

		private void UpdateTextLocalisation()
		{
			// An empty key clears the text.
			if (String.IsNullOrEmpty(BindingSpecification.Value))
			{
				SetText(null);
			}
			else
			{
				var parameter1 = GetParameter1();
				var parameter2 = GetParameter2();
				var parameter3 = GetParameter3();
				string result = null;
				// The overload follows the highest filled slot, and each parameter is resolved
				// afresh on every update.
				if (parameter3 == null)
				{
					if (parameter2 == null)
					{
						if (parameter1 == null)
						{
							result = UIManager.Instance.LocalisationSettings.GetLocalisation().GetString(BindingSpecification.Value);
						}
						else
						{
							result = UIManager.Instance.LocalisationSettings.GetLocalisation().GetString(BindingSpecification.Value, parameter1.GetResolvedParameter());
						}
					}
					else
					{
						result = UIManager.Instance.LocalisationSettings.GetLocalisation().GetString(BindingSpecification.Value, parameter1.GetResolvedParameter(), parameter2.GetResolvedParameter());
					}
				}
				else
				{
					result = UIManager.Instance.LocalisationSettings.GetLocalisation().GetString(BindingSpecification.Value, parameter1.GetResolvedParameter(), parameter2.GetResolvedParameter(), parameter3.GetResolvedParameter());
				}

				SetText(result);
			}
		}

		private void UpdateTextFormat()
		{
			if (String.IsNullOrEmpty(BindingSpecification.Value))
			{
				SetText(null);
			}
			else
			{
				var parameter1 = GetParameter1();
				var parameter2 = GetParameter2();
				var parameter3 = GetParameter3();
				string result = null;
				// A FormatException, for example from a pattern containing {1} with only one
				// parameter, leaves result null, so the text is cleared.
				try
				{
					if (parameter3 == null)
					{
						if (parameter2 == null)
						{
							if (parameter1 == null)
							{
								// With no parameters, the pattern is shown unformatted.
								result = BindingSpecification.Value;
							}
							else
							{
								result = String.Format(BindingSpecification.Value, parameter1.GetResolvedParameter());
							}
						}
						else
						{
							result = String.Format(BindingSpecification.Value, parameter1.GetResolvedParameter(), parameter2.GetResolvedParameter());
						}
					}
					else
					{
						result = String.Format(BindingSpecification.Value, parameter1.GetResolvedParameter(), parameter2.GetResolvedParameter(), parameter3.GetResolvedParameter());
					}
				}
				catch (FormatException)
				{
				}
				SetText(result);
			}
		}

		private void UpdateText()
		{
			// Types other than Localisation and Format leave the text untouched.
			switch (BindingSpecification.Type)
			{
				case TextBindingTypes.Localisation:
					UpdateTextLocalisation();
					break;
				case TextBindingTypes.Format:
					UpdateTextFormat();
					break;
			}
		}

		virtual protected void Awake()
		{
			// Must run before any render, because SetText writes through this reference.
			Text = GetComponent<UnityEngine.UI.Text>();
		}

		virtual protected void Start()
		{
			// Only the inspector parameters of the block selected at this point are wired; runtime
			// objects are wired in UpdateBinding.
			ConnectChangeListener(Parameter1);
			ConnectChangeListener(Parameter2);
			ConnectChangeListener(Parameter3);

			UpdateText();
		}

		private void Destroy()
		{
			// Detaches both sources, reading the inspector parameters from the block
			// GetBindingForPlatform selects at destruction time.
			DisconnectChangeListener(Parameter1);
			DisconnectChangeListener(Parameter2);
			DisconnectChangeListener(Parameter3);
			DisconnectChangeListener(Parameter1Object);
			DisconnectChangeListener(Parameter2Object);
			DisconnectChangeListener(Parameter3Object);
		}

		private void OnDestroy()
		{
			Destroy();
		}

		private void ConnectChangeListener(TextBindingParameterBase parameter)
		{
			if (parameter != null && parameter.Type == TextBindingParameterTypes.DataBinding)
			{
				// The raw parameter text is the key, matching the lookup in GetResolvedParameter.
				DataBindingManager.Instance.AddOnDataChanged(parameter.GetRawParameter().ToString(), UpdateText);
			}
		}

		private void DisconnectChangeListener(TextBindingParameterBase parameter)
		{
			// Skipped while DataBindingManager.IsQuitting is set.
			if (parameter != null && parameter.Type == TextBindingParameterTypes.DataBinding && !DataBindingManager.IsQuitting)
			{
				DataBindingManager.Instance.RemoveOnDataChanged(parameter.GetRawParameter().ToString(), UpdateText);
			}
		}
	}
}
