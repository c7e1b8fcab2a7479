using System;
using System.Linq;
using System.Text;
using MSVidCtlLib;
using DirectShowTLB;
using BriteMex.Diagnostics;
using BriteMex.Utility;

namespace BriteMex.SoundUtility
{
	/// <summary>
	/// Implements the concept of a back-end-to-the-soundcard that holds a multi-channel mixer
	/// </summary>
	public abstract class MultiChannelBaseGraph : BaseGraph, IMultiChannelMatrixMixer
	{
		/// <summary>
		/// Unique ID of the filter used for the multi-channel manipulation
		/// </summary>
		protected readonly Guid jalvetroMultiChannelMixerFilterId = new Guid( "77c3d6b9-3e2c-4be1-9ebc-fb6c99c7dfb1" );

		/// <summary>
		/// Name of the filter used for the multi-channel manipulation
		/// </summary>
		protected readonly string jalvetroMultiChannelMixerFilterName = "JALVETRO MultiChannelMixer";

		/// <summary>
		/// The id of the audiorenderer
		/// </summary>
		private DSDevice audioRenderer;

		/// <summary>
		/// The multichannelfilter handle
		/// </summary>
		private IBaseFilter multiChannelFilter;

		/// <summary>
		/// The multichannel mixer handle
		/// </summary>
		[CLSCompliant(false)]
		protected readonly IMultiChannelMixer multiChannelMixer;

		/// <summary>
		/// Indicates if the multichannel mixer should be used or not
		/// </summary>
		private bool useMultiChannelMixer;

		/// <summary>
		/// The upstream render connection
		/// </summary>
		private IPin upstreamRenderConnection;

		///<summary>
		///Constructor: Sets up the filter graph with the supplied settings
		///</summary>
		///<param name="existingFilterGraph">an optional existing filtergraph</param>
		///<param name="rendererID">the exact name of the desired renderer filter</param>
		///<param name="mixerPreferences">the mixer preferences to use</param>
		///<remarks>Either a renderID or a filterGraph has to be supplied</remarks>
		///<exception cref="GraphSetupFailedException">Thrown if compression graph can not be set up</exception>
		/// <exception cref="ArgumentException">One of the input parameters is invalid.</exception>
		[CLSCompliant(false)]
		public MultiChannelBaseGraph(IGraphBuilder existingFilterGraph, DSDevice rendererID, MixerControl.MixerPreferences mixerPreferences)
			: base(existingFilterGraph, rendererID, mixerPreferences)
		{
			// The renderer is kept even when null; SetGain and SetupMultiChannelMixer dereference
			// it only after a non-null mixer check, and the mixer is only created when a renderer
			// exists.
			audioRenderer = rendererID;

			// Without a renderer no mixer filter is added, so useMultiChannelMixer stays false and
			// the ConnectFilters overrides fall back to direct connections.
			if (rendererID == null)
				return;

			// The flag is only set here, so every graph built with a renderer takes the mixer path
			// in both ConnectFilters overloads.
			useMultiChannelMixer = true;

			if (useMultiChannelMixer)
			{
				// Add multichannel filter when suitable
				multiChannelFilter = CreateAndAddFilter( graphBuilder, jalvetroMultiChannelMixerFilterId, jalvetroMultiChannelMixerFilterName );

				// A failed cast leaves multiChannelMixer null; SetGain and SetupMultiChannelMixer
				// then do nothing, but the filter itself stays in the graph and is still
				// connected.
				multiChannelMixer = multiChannelFilter as IMultiChannelMixer;

				if (multiChannelMixer is null)
					OdsTrace.Instance.WriteVerbose("Retrieving interface IMultiChannelMixer failed");
			}
		}

		public IMultiChannelMatrixMixer GetMultiChannelMatrixMixer()
		{
			return this;
		}

		/// <include file='docs/NPCGraph.xml' path='NPCGraph/ConnectFilters[@name="VFI"]/*' />
		[CLSCompliant(false)]
		protected override void ConnectFilters(IBaseFilter sourceFilter, int sourceOutPinIndex, IBaseFilter intermediateFilter, int middleInPinIndex, int middleOutPinIndex)
		{
			// In the mixer path the intermediate filter feeds mixer input pin 0 and mixer output
			// pin 0 feeds the renderer; the mixer gains are applied only after both connections
			// exist.
			if (useMultiChannelMixer)
			{
				// Connect SourceOut to CompressionIn 
				ConnectFilters(sourceFilter, sourceOutPinIndex, intermediateFilter, middleInPinIndex, false);

				// Connect CompressionOut to MultiChannelIn 
				ConnectFilters(intermediateFilter, middleOutPinIndex, multiChannelFilter, 0, false);

				// Get a handle to the M.C. renderer out pin
				Utils.GetPin( multiChannelFilter, _PinDirection.PINDIR_OUTPUT, 0, out upstreamRenderConnection );

				// Connect M.C. Out to Render
				ConnectFilters(multiChannelFilter, 0, renderFilter, 0, false);

				// Setup the Multichannel mixer
				SetupMultiChannelMixer();
			}
			else
			{
				// Get a handle to the compression renderer out pin
				Utils.GetPin( intermediateFilter, _PinDirection.PINDIR_OUTPUT, middleOutPinIndex, out upstreamRenderConnection );

				// The base call connects the pins itself, so upstreamRenderConnection must be
				// taken before it from the intermediate output pin.
				base.ConnectFilters(sourceFilter, sourceOutPinIndex, intermediateFilter, middleInPinIndex, middleOutPinIndex);
			}
		}

		///<summary>
		///Runs the graph from beginning to end
		///</summary>
		///<exception cref="GraphSetupFailedException">Thrown if compression graph can not be run</exception>
		public override void Run()
		{
			base.Run();
		}

		///<summary>
		///Runs a portion of the graph
		///</summary>
		///<exception cref="GraphSetupFailedException">Thrown if compression graph can not be run</exception>
		///<exception cref="ArgumentOutOfRangeException">Start time or duration is out of range of the runfilters total length</exception>
		public override void Run(int startPosmSec, int durationmSec)
		{
			base.Run(startPosmSec, durationmSec);
		}

		/// <include file='docs/NPCGraph.xml' path='NPCGraph/ConnectFilters[@name="VF"]/*' />
		[CLSCompliant(false)]
		protected override void ConnectFilters(IBaseFilter sourceFilter, int outPinIndex, bool checkConnection = false)
		{
			if (useMultiChannelMixer)
			{
				// Connect SourceOut to MultiChannelIn
				ConnectFilters(sourceFilter, outPinIndex, multiChannelFilter, 0, checkConnection);

				// Connect M.C. Out to Render
				ConnectFilters(multiChannelFilter, 0, renderFilter, 0, checkConnection);

				// Get a handle to the M.C. renderer out pin
				Utils.GetPin( multiChannelFilter, _PinDirection.PINDIR_OUTPUT, 0, out upstreamRenderConnection );

				// Setup the Multichannel mixer
				SetupMultiChannelMixer();
			}
			else
			{
				// The source output pin is recorded before it is connected straight to renderer
				// pin 0, since no mixer sits in between.
				Utils.GetPin( sourceFilter, _PinDirection.PINDIR_OUTPUT, outPinIndex, out upstreamRenderConnection );

				ConnectFilters(sourceFilter, outPinIndex, renderFilter, 0, checkConnection);
			}
		}

		private void EnableMultiChannelWma()
		{
			IBaseFilter dmoWrapper;

			// Without a WMA decoder DMO in the graph, nothing changes.
			if (GetDMOWrapper(graphBuilder, out dmoWrapper))
			{
				IPin dmoDecoderOut;

				Utils.GetPin(dmoWrapper, _PinDirection.PINDIR_OUTPUT, 0, out dmoDecoderOut);

				// The current downstream pin is kept so the decoder can be reconnected to the same
				// peer after the property change.
				IPin dummyCurrentDownStreamConnection;

				// Get the downstream connection
				dmoDecoderOut.ConnectedTo(out dummyCurrentDownStreamConnection);

				// Disconnect from us
				dmoDecoderOut.Disconnect();

				// Disconnect downstream from us
				dummyCurrentDownStreamConnection.Disconnect();

				IPropertyBag dmoPropertyBag = dmoWrapper as IPropertyBag;

				object value = true;

				// The property is written while the output pin is disconnected, and the reconnect
				// that follows renegotiates the output format.
				dmoPropertyBag.Write("_HIRESOUTPUT", ref value);

				// Connect decoder output to renderer using new hires output pin
				graphBuilder.Connect(dmoDecoderOut, dummyCurrentDownStreamConnection);

				// The pins and the wrapper are released here only on this path; the wrapper
				// reference is the one GetDMOWrapper handed over.
				SafeRelease(dmoDecoderOut);
				SafeRelease(dummyCurrentDownStreamConnection);
				SafeRelease(dmoWrapper);
			}
		}

		private bool GetDMOWrapper(IGraphBuilder graph, out IBaseFilter dmoFilter)
		{
			IBaseFilter filter = null;

			dmoFilter = null;

			IEnumFilters enumFilters;

			graphBuilder.EnumFilters(out enumFilters);

			try
			{
				do
				{
					// Releases the filter from the previous pass before Next overwrites it; on the
					// first pass filter is null.
					SafeRelease(filter);

					uint count;

					// When the enumeration ends, filter comes back null and the loop ends after
					// that pass.
					enumFilters.Next(1, out filter, out count);

					if (filter is IDMOWrapperFilter)
					{
						_FilterInfo info;

						filter.QueryFilterInfo(out info);

						bool isDmoWmaDecoder = StringContains(info.achName, "WMAudio Decoder");

						// QueryFilterInfo hands back a graph reference, which is released at once
						// so the graph is not held.
						SafeRelease(info.pGraph);

						if (isDmoWmaDecoder)
						{
							// Ownership of this filter passes to the caller, so it is not released
							// here.
							dmoFilter = filter;

							SafeRelease(enumFilters);

							return true;
						}
					}
				} while (filter != null);

				SafeRelease(enumFilters);

				return false;
			}
			catch (Exception)
			{
				// Any failure during enumeration is reported as "not found" and enumFilters is not
				// released.
				return false;
			}
		}

		/// <summary>
		/// The ushort array is a fixed-size wide-char name buffer, so the trailing zero chars end
		/// up in the string; Contains still matches a name at the start.
		/// </summary>
		private bool StringContains(ushort[] source, string reference)
		{
			StringBuilder sb = new StringBuilder();

			foreach (ushort ch in source)
			{
				sb.Append((char)ch);
			}

			return sb.ToString().Contains(reference);
		}

		/// <summary>
		/// Sets the gain for the right or left channel.
		/// </summary>
		/// <param name="sourceChannel">The right or left channel.</param>
		/// <param name="gain">The gain.</param>
		public void SetGain( SourceChannel sourceChannel, float gain )
		{
			if (multiChannelMixer != null)
			{
				// Every source channel other than Left maps to mixer input 1.
				int inputChannel = sourceChannel == SourceChannel.Left ? 0 : 1;

				switch (audioRenderer.SelectedSpeakerChannels)
				{
					case SpeakerChannels.SPEAKER_FRONT_LEFT:
					{
						multiChannelMixer.SetMixerGain( gain, inputChannel, audioRenderer.OutputChannelIndex[SpeakerChannels.SPEAKER_FRONT_LEFT] );
						break;
					}

					case SpeakerChannels.SPEAKER_FRONT_RIGHT:
					{
						multiChannelMixer.SetMixerGain( gain, inputChannel, audioRenderer.OutputChannelIndex[SpeakerChannels.SPEAKER_FRONT_RIGHT] );
						break;
					}

					case SpeakerChannels.SPEAKER_FRONT_CENTER:
					{
						multiChannelMixer.SetMixerGain( gain, inputChannel, audioRenderer.OutputChannelIndex[SpeakerChannels.SPEAKER_FRONT_CENTER] );
						break;
					}

					// Stereo output routes each input to its own speaker: Left input 0 to front
					// left, the other to front right.
					case (SpeakerChannels.SPEAKER_FRONT_LEFT | SpeakerChannels.SPEAKER_FRONT_RIGHT):
					{
						if (sourceChannel == SourceChannel.Left)
						{
							multiChannelMixer.SetMixerGain( gain, inputChannel, audioRenderer.OutputChannelIndex[SpeakerChannels.SPEAKER_FRONT_LEFT] );
						}
						else
						{
							multiChannelMixer.SetMixerGain( gain, inputChannel, audioRenderer.OutputChannelIndex[SpeakerChannels.SPEAKER_FRONT_RIGHT] );
						}

						break;
					}
					// Any other speaker selection ignores the requested gain and channel and puts
					// back unity stereo routing on both inputs.
					default:
					{
						multiChannelMixer.SetMixerGain( 1.0f, 0, audioRenderer.OutputChannelIndex[SpeakerChannels.SPEAKER_FRONT_LEFT] );
						multiChannelMixer.SetMixerGain( 1.0f, 1, audioRenderer.OutputChannelIndex[SpeakerChannels.SPEAKER_FRONT_RIGHT] );
						break;
					}
				}
			}
		}

		///<summary>
		/// Resets the mixer
		///</summary>
		///<param name="Route1to1"> Toggles the matrix mixer between default values of 

		///Route1to1 = 0 (true) and Route1to1 = 1 (false), Route1to1 sets the

		///matrix mixer according to the diagonal approach (main diagonal gain = 1 off-diagonal gain = 0). 

		///When Route1to1 is FALSE, ResetToDefault reverts to the default volume levels (provided by the

		///multimedia audio output manager, MME ACM) when the device is first installed.

		///</param>
		public void ResetMixer( bool Route1to1)
		{
			// SetToDefault(0) gives the diagonal 1:1 routing and SetToDefault(1) gives the device
			// defaults, as the parameter docs describe.
			int nLine;

			if ( Route1to1 == true )
			{
				nLine = 0;
			}
			else
			{
				nLine = 1;
			}

			// As in SetGain, nothing is done here when the mixer interface could not be
			// retrieved.
			if (multiChannelMixer != null)
				multiChannelMixer.SetToDefault( nLine );
		}

		private void SetupMultiChannelMixer()
		{
			if (multiChannelMixer != null)
			{
				// Resetting first clears old routes, so only the gains set below are active
				// afterwards.
				multiChannelMixer.SetToDefault(1);

				switch (audioRenderer.SelectedSpeakerChannels)
				{
					// A single-speaker selection routes only input 0, the left channel, to that
					// output.
					case SpeakerChannels.SPEAKER_FRONT_LEFT:
					{
						multiChannelMixer.SetMixerGain(1.0f, 0, audioRenderer.OutputChannelIndex[SpeakerChannels.SPEAKER_FRONT_LEFT]);
						break;
					}

					case SpeakerChannels.SPEAKER_FRONT_RIGHT:
					{
						multiChannelMixer.SetMixerGain(1.0f, 0, audioRenderer.OutputChannelIndex[SpeakerChannels.SPEAKER_FRONT_RIGHT]);
						break;
					}

					case SpeakerChannels.SPEAKER_FRONT_CENTER:
					{
						multiChannelMixer.SetMixerGain(1.0f, 0, audioRenderer.OutputChannelIndex[SpeakerChannels.SPEAKER_FRONT_CENTER]);
						break;
					}

					case (SpeakerChannels.SPEAKER_FRONT_LEFT | SpeakerChannels.SPEAKER_FRONT_RIGHT) :
					{
						multiChannelMixer.SetMixerGain(1.0f, 0, audioRenderer.OutputChannelIndex[SpeakerChannels.SPEAKER_FRONT_LEFT]);
						multiChannelMixer.SetMixerGain(1.0f, 1, audioRenderer.OutputChannelIndex[SpeakerChannels.SPEAKER_FRONT_RIGHT]);
						break;
					}

					default:
					{
						multiChannelMixer.SetMixerGain(1.0f, 0, audioRenderer.OutputChannelIndex[SpeakerChannels.SPEAKER_FRONT_LEFT]);
						multiChannelMixer.SetMixerGain(1.0f, 1, audioRenderer.OutputChannelIndex[SpeakerChannels.SPEAKER_FRONT_RIGHT]);
						break;
					}
				}
			}
		}
	}
}
