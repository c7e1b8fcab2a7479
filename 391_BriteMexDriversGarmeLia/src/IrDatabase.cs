/*
 * Turns a catalogue of infrared remote-control devices, held as XML text inside the assembly, into
 * a RedRat AVDeviceDB object. The XML string and the serializer are both static and are set up
 * once, when the class is first used. CreateDB then sends the text through a fresh StringReader
 * into the shared serializer. It hands back the deserialized GarnotiaAVDeviceDB as its AVDeviceDB
 * base view. No call order is required: every call starts again from the same unchanging text.
 */
using System.Xml.Serialization;
using System.IO;
using RedRat.AVDeviceMngmt;

namespace BriteMex.Drivers.GarmeLia
{
    /// <summary>
    /// Marks the class as not CLS-compliant. If the assembly declares itself compliant, the
    /// compiler then raises no CLS warnings for this class's public surface, including the library
    /// type that CreateDB returns.
    /// </summary>
    [System.CLSCompliant(false)]
    public static class IrDatabase
    {
        /// <summary>
        /// The whole device catalogue as one verbatim string, so every double quote inside it is
        /// written twice. The root AVDeviceDB holds an AVDevices list. Each AVDevice carries its
        /// settings blocks and a Signals list of IRPacket elements. On each packet, the xsi:type
        /// attribute chooses which concrete packet class the serializer builds. That only works
        /// because the root declares the xsi namespace, so removing that declaration or misspelling
        /// a type name makes CreateDB throw. SigData and UID hold base64 text, which the serializer
        /// reads into byte data; that text must stay valid base64 or deserialization fails. The
        /// text has no XML declaration, so the line break before the root element is allowed. If a
        /// declaration is added, it must be the very first character of the string. The mixed tab
        /// and space indentation has no effect on the result.
        /// </summary>
        private static string xmlString = @"
<AVDeviceDB xmlns:xsi=""http://www.w3.org/2001/XMLSchema-instance"" xmlns:xsd=""http://www.w3.org/2001/XMLSchema"">
  <AVDevices>
    <AVDevice>
      <Name>VIDEO VRA VDS-1500</Name>
      <Manufacturer>NORVERIA</Manufacturer>
      <DeviceModelNumber>VDS-1500</DeviceModelNumber>
      <RemoteModelNumber />
      <DeviceType>TV</DeviceType>
      <DecoderClass>default</DecoderClass>
      <RCCorrection>
        <useDefault>true</useDefault>
        <rcCorrVal>0.16</rcCorrVal>
      </RCCorrection>
      <CreateDelta>
        <useDefault>true</useDefault>
        <deltaValue>0</deltaValue>
      </CreateDelta>
      <DecodeDelta>
        <useDefault>true</useDefault>
        <deltaValue>0</deltaValue>
      </DecodeDelta>
      <DoubleSignals>false</DoubleSignals>
      <KeyboardSignals>false</KeyboardSignals>
      <XMP1Signals>false</XMP1Signals>
      <Signals>
        <IRPacket xsi:type=""RedRat3ModulatedSignal"">
          <Name>Center</Name>
          <UID>kjb0Js1kSUCp9TIDsLDghA==</UID>
          <PauseRepeatMode>ConstantGap</PauseRepeatMode>
          <RepeatPause>0</RepeatPause>
          <ModulationFreq>37383</ModulationFreq>
          <Lengths>
            <double>2.451</double>
            <double>0.4075</double>
            <double>0.81400000000000006</double>
            <double>2.877</double>
          </Lengths>
          <SigData>AAECAQABAgEDAQF/AAECAQABAgEDAQF/</SigData>
          <NoRepeats>1</NoRepeats>
          <IntraSigPause>90.5105</IntraSigPause>
          <ToggleData />
        </IRPacket>
        <IRPacket xsi:type=""RedRat3ModulatedSignal"">
          <Name>Left Action</Name>
          <UID>baxTgUrh8E23088O1YK71w==</UID>
          <PauseRepeatMode>ConstantGap</PauseRepeatMode>
          <RepeatPause>0</RepeatPause>
          <ModulationFreq>37647</ModulationFreq>
          <Lengths>
            <double>0.4115</double>
            <double>1.234</double>
            <double>2.4405</double>
            <double>0.8085</double>
          </Lengths>
          <SigData>AAABAAEAAgADAAAAAQMDfwAAAQABAAIAAwAAAAEDA38=</SigData>
          <NoRepeats>1</NoRepeats>
          <IntraSigPause>98.979</IntraSigPause>
          <ToggleData />
        </IRPacket>
        <IRPacket xsi:type=""RedRat3ModulatedSignal"">
          <Name>Left Pattern</Name>
          <UID>f016jks540WRkaFomYMNNg==</UID>
          <PauseRepeatMode>ConstantGap</PauseRepeatMode>
          <RepeatPause>0</RepeatPause>
          <ModulationFreq>37383</ModulationFreq>
          <Lengths>
            <double>1.6520000000000001</double>
            <double>0.82200000000000006</double>
            <double>1.217</double>
            <double>0.4165</double>
            <double>2.456</double>
          </Lengths>
          <SigData>AAECAwQDAQMAAgF/AAECAwQDAQMAAgF/</SigData>
          <NoRepeats>2</NoRepeats>
          <IntraSigPause>98.58250000000001</IntraSigPause>
          <ToggleData />
        </IRPacket>
        <IRPacket xsi:type=""RedRat3ModulatedSignal"">
          <Name>Left Action Pattern</Name>
          <UID>ssS22qDkKUOu7BKkr2Ao+A==</UID>
          <PauseRepeatMode>ConstantGap</PauseRepeatMode>
          <RepeatPause>0</RepeatPause>
          <ModulationFreq>37647</ModulationFreq>
          <Lengths>
            <double>0.4045</double>
            <double>0.8145</double>
            <double>1.2294999999999998</double>
            <double>2.462</double>
            <double>0.55999999999999994</double>
          </Lengths>
          <SigData>AAABAQIAAwABAAAAAQIBfwAAAQECBAMAAQAAAAECAX8=</SigData>
          <NoRepeats>1</NoRepeats>
          <IntraSigPause>95.238</IntraSigPause>
          <ToggleData>
            <ToggleBit>
              <bitNo>21</bitNo>
              <len1>4</len1>
              <len2>0</len2>
            </ToggleBit>
          </ToggleData>
        </IRPacket>
        <IRPacket xsi:type=""RedRat3ModulatedSignal"">
          <Name>Right Action</Name>
          <UID>V0Zgy4OOIUert+Ol96RAMQ==</UID>
          <PauseRepeatMode>ConstantGap</PauseRepeatMode>
          <RepeatPause>0</RepeatPause>
          <ModulationFreq>37647</ModulationFreq>
          <Lengths>
            <double>0.40499999999999997</double>
            <double>2.047</double>
            <double>2.44</double>
            <double>0.823</double>
            <double>1.63</double>
          </Lengths>
          <SigData>AAABAAAAAgADAAAABAMAfwAAAQAAAAIAAwAAAAQDAH8=</SigData>
          <NoRepeats>1</NoRepeats>
          <IntraSigPause>93.573000000000008</IntraSigPause>
          <ToggleData />
        </IRPacket>
        <IRPacket xsi:type=""RedRat3ModulatedSignal"">
          <Name>Right Action Pattern</Name>
          <UID>QjqF9Tbqz0eqHHjQBYxgng==</UID>
          <PauseRepeatMode>ConstantGap</PauseRepeatMode>
          <RepeatPause>0</RepeatPause>
          <ModulationFreq>37383</ModulationFreq>
          <Lengths>
            <double>0.40650000000000003</double>
            <double>0.8185</double>
            <double>2.444</double>
          </Lengths>
          <SigData>AAABAAEAAAACAAEAAAABAAABAH8AAAEAAQAAAAIAAQAAAAEAAAEAfw==</SigData>
          <NoRepeats>1</NoRepeats>
          <IntraSigPause>98.4965</IntraSigPause>
          <ToggleData />
        </IRPacket>
        <IRPacket xsi:type=""RedRat3ModulatedSignal"">
          <Name>Right Pattern</Name>
          <UID>RDWQifTLN06FDo/VlBoPsQ==</UID>
          <PauseRepeatMode>ConstantGap</PauseRepeatMode>
          <RepeatPause>0</RepeatPause>
          <ModulationFreq>37383</ModulationFreq>
          <Lengths>
            <double>1.6525</double>
            <double>0.40549999999999997</double>
            <double>0.8205</double>
            <double>2.462</double>
            <double>0.558</double>
          </Lengths>
          <SigData>AAECAQEBAwECAQABAQIBfwABAgEBAQMBAgEAAQECAX8=</SigData>
          <NoRepeats>1</NoRepeats>
          <IntraSigPause>94.365500000000011</IntraSigPause>
          <ToggleData>
            <ToggleBit>
              <bitNo>27</bitNo>
              <len1>1</len1>
              <len2>5</len2>
            </ToggleBit>
          </ToggleData>
        </IRPacket>
      </Signals>
    </AVDevice>
	<AVDevice>
      <Name>NorveriaIR7000</Name>
      <DeviceType>TV</DeviceType>
      <DecoderClass>default</DecoderClass>
      <RCCorrection>
        <useDefault>true</useDefault>
        <rcCorrVal>0</rcCorrVal>
      </RCCorrection>
      <CreateDelta>
        <useDefault>true</useDefault>
        <deltaValue>0</deltaValue>
      </CreateDelta>
      <DecodeDelta>
        <useDefault>true</useDefault>
        <deltaValue>0</deltaValue>
      </DecodeDelta>
      <DoubleSignals>false</DoubleSignals>
      <KeyboardSignals>false</KeyboardSignals>
      <XMP1Signals>false</XMP1Signals>
      <Signals>
        <IRPacket xsi:type=""ModulatedSignal"">
          <Name>Action Pattern</Name>
          <UID>DZaDdCboXU2NsMiYYYq3jQ==</UID>
          <ModulationFreq>38000</ModulationFreq>
          <Lengths>
            <double>0.4</double>
            <double>10.4</double>
            <double>3</double>
            <double>30</double>
          </Lengths>
          <SigData>AAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAEAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAIAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAIAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAIAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAIAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAABAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAgAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAIAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAACAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAgAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAABAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAIAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAgAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAACAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAH9/</SigData>
          <NoRepeats>1</NoRepeats>
          <IntraSigPause>3</IntraSigPause>
          <ToggleData />
        </IRPacket>
        <IRPacket xsi:type=""ModulatedSignal"">
          <Name>Action Sound Pattern</Name>
          <UID>q+NqMTtOYkqnrIKLJV8CKg==</UID>
          <ModulationFreq>38000</ModulationFreq>
          <Lengths>
            <double>0.4</double>
            <double>10.4</double>
            <double>3</double>
            <double>30</double>
          </Lengths>
          <SigData>AAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAABAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAACAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAACAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAACAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAACAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAQAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAIAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAACAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAgAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAIAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAQAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAACAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAIAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAgAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAB/fw==</SigData>
          <NoRepeats>1</NoRepeats>
          <IntraSigPause>150</IntraSigPause>
          <ToggleData />
        </IRPacket>
        <IRPacket xsi:type=""ModulatedSignal"">
          <Name>Center</Name>
          <UID>2Rr4p76Wy0yaxTeM4LITCg==</UID>
          <ModulationFreq>38000</ModulationFreq>
          <Lengths>
            <double>0.8</double>
          </Lengths>
          <SigData>AAAAAAAAAAAAAAAAAAAAAAAAAAAAAAB/AAAAAAAAAAAAAAAAAAAAAAAAAAAAAAB/</SigData>
          <NoRepeats>1</NoRepeats>
          <IntraSigPause>3</IntraSigPause>
          <ToggleData />
        </IRPacket>
        <IRPacket xsi:type=""ModulatedSignal"">
          <Name>Left Pattern 1</Name>
          <UID>Se8Z+QUCKEOb3oEzKuuK6A==</UID>
          <ModulationFreq>38000</ModulationFreq>
          <Lengths>
            <double>0.4</double>
          </Lengths>
          <SigData>AAAAAAB/AAAAAAB/</SigData>
          <NoRepeats>1</NoRepeats>
          <IntraSigPause>3</IntraSigPause>
          <ToggleData />
        </IRPacket>
        <IRPacket xsi:type=""ModulatedSignal"">
          <Name>Left Pattern 2</Name>
          <UID>VTEHUHyPo0qNLO9GbrJ3hw==</UID>
          <ModulationFreq>38000</ModulationFreq>
          <Lengths>
            <double>0.4</double>
          </Lengths>
          <SigData>AAAAAAAAAAAAfwAAAAAAAAAAAH8=</SigData>
          <NoRepeats>1</NoRepeats>
          <IntraSigPause>3</IntraSigPause>
          <ToggleData />
        </IRPacket>
        <IRPacket xsi:type=""ModulatedSignal"">
          <Name>Left Pattern 3</Name>
          <UID>sxSk4CoOY0iHa9C1o7kvbw==</UID>
          <ModulationFreq>38000</ModulationFreq>
          <Lengths>
            <double>0.4</double>
          </Lengths>
          <SigData>AAAAAAAAAAAAAAAAAH8AAAAAAAAAAAAAAAAAfw==</SigData>
          <NoRepeats>1</NoRepeats>
          <IntraSigPause>3</IntraSigPause>
          <ToggleData />
        </IRPacket>
        <IRPacket xsi:type=""ModulatedSignal"">
          <Name>Left Pattern 4</Name>
          <UID>v1tXDHI4r0W6bB2yC9EH1A==</UID>
          <ModulationFreq>38000</ModulationFreq>
          <Lengths>
            <double>0.4</double>
          </Lengths>
          <SigData>AAAAAAAAAAAAAAAAAAAAAAB/AAAAAAAAAAAAAAAAAAAAAAB/</SigData>
          <NoRepeats>1</NoRepeats>
          <IntraSigPause>3</IntraSigPause>
          <ToggleData />
        </IRPacket>
        <IRPacket xsi:type=""ModulatedSignal"">
          <Name>Left Pattern 5</Name>
          <UID>o76Yw2qQpUu1/riuXwVmNg==</UID>
          <ModulationFreq>38000</ModulationFreq>
          <Lengths>
            <double>0.4</double>
          </Lengths>
          <SigData>AAAAAAAAAAAAAAAAAAAAAAAAAAAAfwAAAAAAAAAAAAAAAAAAAAAAAAAAAH8=</SigData>
          <NoRepeats>1</NoRepeats>
          <IntraSigPause>3</IntraSigPause>
          <ToggleData />
        </IRPacket>
        <IRPacket xsi:type=""ModulatedSignal"">
          <Name>Light Action Pattern</Name>
          <UID>MkPN/DTpyEKIl2WgRgwWvA==</UID>
          <ModulationFreq>38000</ModulationFreq>
          <Lengths>
            <double>0.4</double>
            <double>10.4</double>
            <double>3</double>
            <double>30</double>
          </Lengths>
          <SigData>AAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAABAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAACAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAACAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAACAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAACAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAQAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAIAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAACAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAgAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAIAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAQAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAACAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAIAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAgAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAB/fw==</SigData>
          <NoRepeats>1</NoRepeats>
          <IntraSigPause>3</IntraSigPause>
          <ToggleData />
        </IRPacket>
        <IRPacket xsi:type=""ModulatedSignal"">
          <Name>Light Action Sound Pattern</Name>
          <UID>01rK4mR3iUOz0hmU7IHRUQ==</UID>
          <ModulationFreq>38000</ModulationFreq>
          <Lengths>
            <double>0.4</double>
            <double>10.4</double>
            <double>3</double>
            <double>30</double>
          </Lengths>
          <SigData>AAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAABAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAACAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAACAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAACAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAACAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAQAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAIAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAACAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAgAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAIAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAQAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAACAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAIAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAgAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAB/fw==</SigData>
          <NoRepeats>1</NoRepeats>
          <IntraSigPause>3</IntraSigPause>
          <ToggleData />
        </IRPacket>
        <IRPacket xsi:type=""ModulatedSignal"">
          <Name>Light Pattern</Name>
          <UID>m4UBQcVaDEKP/TxJsT8xlw==</UID>
          <ModulationFreq>38000</ModulationFreq>
          <Lengths>
            <double>0.4</double>
            <double>10.4</double>
            <double>3</double>
            <double>30</double>
          </Lengths>
          <SigData>AAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAABAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAACAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAACAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAACAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAACAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAABAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAgAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAIAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAACAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAgAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAABAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAIAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAgAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAACAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAH9/</SigData>
          <NoRepeats>1</NoRepeats>
          <IntraSigPause>3</IntraSigPause>
          <ToggleData />
        </IRPacket>
        <IRPacket xsi:type=""ModulatedSignal"">
          <Name>Pattern</Name>
          <UID>nmmRHSre+k22MeasyvA10A==</UID>
          <ModulationFreq>38000</ModulationFreq>
          <Lengths>
            <double>0.4</double>
            <double>10.4</double>
            <double>3</double>
            <double>30</double>
          </Lengths>
          <SigData>AAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAABAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAACAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAACAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAACAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAACAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAQAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAIAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAACAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAgAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAIAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAQAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAACAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAIAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAgAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAB/fw==</SigData>
          <NoRepeats>1</NoRepeats>
          <IntraSigPause>3</IntraSigPause>
          <ToggleData />
        </IRPacket>
        <IRPacket xsi:type=""ModulatedSignal"">
          <Name>Right Pattern 1</Name>
          <UID>dJ8YVaAQxEqEHoCHA6iqCQ==</UID>
          <ModulationFreq>38000</ModulationFreq>
          <Lengths>
            <double>0.4</double>
          </Lengths>
          <SigData>AAAAfwAAAH8=</SigData>
          <NoRepeats>1</NoRepeats>
          <IntraSigPause>3</IntraSigPause>
          <ToggleData />
        </IRPacket>
        <IRPacket xsi:type=""ModulatedSignal"">
          <Name>Right Pattern 2</Name>
          <UID>76/wjZys4kC2JwWLAbi2Nw==</UID>
          <ModulationFreq>38000</ModulationFreq>
          <Lengths>
            <double>0.4</double>
          </Lengths>
          <SigData>AAAAAAAAAH8AAAAAAAAAfw==</SigData>
          <NoRepeats>1</NoRepeats>
          <IntraSigPause>3</IntraSigPause>
          <ToggleData />
        </IRPacket>
        <IRPacket xsi:type=""ModulatedSignal"">
          <Name>Right Pattern 3</Name>
          <UID>ohGNmAGjP0KeqJp4N2YIFQ==</UID>
          <ModulationFreq>38000</ModulationFreq>
          <Lengths>
            <double>0.4</double>
          </Lengths>
          <SigData>AAAAAAAAAAAAAAB/AAAAAAAAAAAAAAB/</SigData>
          <NoRepeats>1</NoRepeats>
          <IntraSigPause>3</IntraSigPause>
          <ToggleData />
        </IRPacket>
        <IRPacket xsi:type=""ModulatedSignal"">
          <Name>Right Pattern 4</Name>
          <UID>+CgjiqiV8kGX/KRgnO0eBg==</UID>
          <ModulationFreq>38000</ModulationFreq>
          <Lengths>
            <double>0.4</double>
          </Lengths>
          <SigData>AAAAAAAAAAAAAAAAAAAAfwAAAAAAAAAAAAAAAAAAAH8=</SigData>
          <NoRepeats>1</NoRepeats>
          <IntraSigPause>3</IntraSigPause>
          <ToggleData />
        </IRPacket>
        <IRPacket xsi:type=""ModulatedSignal"">
          <Name>Right Pattern 5</Name>
          <UID>bGXF2MsdG0SP9htvsCz9Gw==</UID>
          <ModulationFreq>38000</ModulationFreq>
          <Lengths>
            <double>0.4</double>
          </Lengths>
          <SigData>AAAAAAAAAAAAAAAAAAAAAAAAAH8AAAAAAAAAAAAAAAAAAAAAAAAAfw==</SigData>
          <NoRepeats>1</NoRepeats>
          <IntraSigPause>3</IntraSigPause>
          <ToggleData />
        </IRPacket>
      </Signals>
    </AVDevice>
	<AVDevice>
		<Name>NorveriaXM5000</Name>
		<Manufacturer>Norveria Products</Manufacturer>
		<DeviceModelNumber>Reinforcer XM-5000 IR</DeviceModelNumber>
		<RemoteModelNumber />
		<DeviceType>OTHER</DeviceType>
		<DecoderClass>default</DecoderClass>
		<RCCorrection>
			<useDefault>true</useDefault>
			<rcCorrVal>0.16</rcCorrVal>
		</RCCorrection>
		<CreateDelta>
			<useDefault>true</useDefault>
			<deltaValue>0</deltaValue>
		</CreateDelta>
		<DecodeDelta>
			<useDefault>true</useDefault>
			<deltaValue>0</deltaValue>
		</DecodeDelta>
		<DoubleSignals>false</DoubleSignals>
		<KeyboardSignals>false</KeyboardSignals>
		<XMP1Signals>false</XMP1Signals>
		<Signals>
			<IRPacket xsi:type=""RedRat3ModulatedSignal"">
				<Name>Center</Name>
				<UID>hvhQ6pSt2E6/F7cjWiQb9w==</UID>
				<ModulationFreq>37470</ModulationFreq>
				<Lengths>
					<double>0.4045</double>
					<double>0.825</double>
				</Lengths>
				<SigData>AAEAAAAAAQAAAQAAAAABAAEBAAAAAAB/</SigData>
				<NoRepeats>0</NoRepeats>
				<IntraSigPause>0</IntraSigPause>
				<ToggleData />
			</IRPacket>
			<IRPacket xsi:type=""RedRat3ModulatedSignal"">
				<Name>Left Light Action 1 Pattern 1</Name>
				<UID>Ux0qcYTZlkiUAg+I9O7LOg==</UID>
				<ModulationFreq>37647</ModulationFreq>
				<Lengths>
					<double>0.40499999999999997</double>
					<double>0.8235</double>
					<double>1.2155</double>
					<double>0.5565</double>
				</Lengths>
				<SigData>AAABAQIDAAEAAAAAAQACAAIAAH8=</SigData>
				<NoRepeats>0</NoRepeats>
				<IntraSigPause>0</IntraSigPause>
				<ToggleData />
			</IRPacket>
			<IRPacket xsi:type=""RedRat3ModulatedSignal"">
				<Name>Left Light Action 1 Pattern 2</Name>
				<UID>VOD3hzSeRkySOA81Gl16Aw==</UID>
				<ModulationFreq>37647</ModulationFreq>
				<Lengths>
					<double>0.41300000000000003</double>
					<double>0.8135</double>
					<double>1.2345</double>
				</Lengths>
				<SigData>AAABAQIAAAEAAAEAAAACAAEBAH8=</SigData>
				<NoRepeats>0</NoRepeats>
				<IntraSigPause>0</IntraSigPause>
				<ToggleData />
			</IRPacket>
			<IRPacket xsi:type=""RedRat3ModulatedSignal"">
				<Name>Left Light Action 1 Pattern 3</Name>
				<UID>nWveaNfCDkCY87+kQdWg8Q==</UID>
				<ModulationFreq>37209</ModulationFreq>
				<Lengths>
					<double>0.40650000000000003</double>
					<double>0.795</double>
					<double>1.246</double>
					<double>1.6225</double>
				</Lengths>
				<SigData>AAABAQIAAAEAAAABAAACAAN/</SigData>
				<NoRepeats>0</NoRepeats>
				<IntraSigPause>0</IntraSigPause>
				<ToggleData />
			</IRPacket>
			<IRPacket xsi:type=""RedRat3ModulatedSignal"">
				<Name>Left Light Action 1 Pattern 4</Name>
				<UID>vgx114fSiUK4AiVJdTLUfw==</UID>
				<ModulationFreq>37647</ModulationFreq>
				<Lengths>
					<double>0.40499999999999997</double>
					<double>0.80199999999999994</double>
					<double>1.228</double>
				</Lengths>
				<SigData>AAABAQIAAAEAAAIBAgABAAB/</SigData>
				<NoRepeats>0</NoRepeats>
				<IntraSigPause>0</IntraSigPause>
				<ToggleData />
			</IRPacket>
			<IRPacket xsi:type=""RedRat3ModulatedSignal"">
				<Name>Left Light Action 1 Pattern 5</Name>
				<UID>OmZ8O2JKhUujB4fSdZrSOg==</UID>
				<ModulationFreq>37647</ModulationFreq>
				<Lengths>
					<double>0.40700000000000003</double>
					<double>0.8165</double>
					<double>1.232</double>
				</Lengths>
				<SigData>AAABAQIAAAEAAAAAAAECAAJ/</SigData>
				<NoRepeats>0</NoRepeats>
				<IntraSigPause>0</IntraSigPause>
				<ToggleData />
			</IRPacket>
			<IRPacket xsi:type=""RedRat3ModulatedSignal"">
				<Name>Left Light Action 2 Pattern 1</Name>
				<UID>x4awDX3I/ECQEFnXcOTL2Q==</UID>
				<ModulationFreq>37647</ModulationFreq>
				<Lengths>
					<double>0.828</double>
					<double>0.404</double>
					<double>1.231</double>
				</Lengths>
				<SigData>AAEBAAIBAQABAQEBAAEBAQEBAgEBfw==</SigData>
				<NoRepeats>0</NoRepeats>
				<IntraSigPause>0</IntraSigPause>
				<ToggleData />
			</IRPacket>
			<IRPacket xsi:type=""RedRat3ModulatedSignal"">
				<Name>Left Light Action 2 Pattern 2</Name>
				<UID>WenIdx8ot0KaWyaJ3Tyqgg==</UID>
				<ModulationFreq>37647</ModulationFreq>
				<Lengths>
					<double>0.8245</double>
					<double>0.40549999999999997</double>
					<double>1.234</double>
				</Lengths>
				<SigData>AAEBAAIBAQABAQABAQEBAQEBAAABfw==</SigData>
				<NoRepeats>0</NoRepeats>
				<IntraSigPause>0</IntraSigPause>
				<ToggleData />
			</IRPacket>
			<IRPacket xsi:type=""RedRat3ModulatedSignal"">
				<Name>Left Light Action 2 Pattern 3</Name>
				<UID>+AIoFi51REmAouggreAHjQ==</UID>
				<ModulationFreq>37470</ModulationFreq>
				<Lengths>
					<double>0.8285</double>
					<double>0.40549999999999997</double>
					<double>1.2325000000000002</double>
					<double>1.6264999999999998</double>
				</Lengths>
				<SigData>AAEBAAIBAQABAQEAAQEBAQEBA38=</SigData>
				<NoRepeats>0</NoRepeats>
				<IntraSigPause>0</IntraSigPause>
				<ToggleData />
			</IRPacket>
			<IRPacket xsi:type=""RedRat3ModulatedSignal"">
				<Name>Left Light Action 2 Pattern 4</Name>
				<UID>X2Lo4PopB0644DhQym9DIg==</UID>
				<ModulationFreq>37470</ModulationFreq>
				<Lengths>
					<double>0.83</double>
					<double>0.40099999999999997</double>
					<double>1.2249999999999999</double>
				</Lengths>
				<SigData>AAEBAAIBAQABAQIAAQEBAQABAX8=</SigData>
				<NoRepeats>0</NoRepeats>
				<IntraSigPause>0</IntraSigPause>
				<ToggleData />
			</IRPacket>
			<IRPacket xsi:type=""RedRat3ModulatedSignal"">
				<Name>Left Light Action 2 Pattern 5</Name>
				<UID>OdJ0Le4Y7kWeFwi/t5IFzg==</UID>
				<ModulationFreq>37470</ModulationFreq>
				<Lengths>
					<double>0.816</double>
					<double>0.412</double>
					<double>1.2249999999999999</double>
				</Lengths>
				<SigData>AAEBAAIBAQABAQEBAQABAQEBAn8=</SigData>
				<NoRepeats>0</NoRepeats>
				<IntraSigPause>0</IntraSigPause>
				<ToggleData />
			</IRPacket>
			<IRPacket xsi:type=""RedRat3ModulatedSignal"">
				<Name>Left Light Action 3 Pattern 1</Name>
				<UID>5IXZAA/MiEeMkHJaJdxB+A==</UID>
				<ModulationFreq>37383</ModulationFreq>
				<Lengths>
					<double>0.41</double>
					<double>0.825</double>
					<double>1.206</double>
				</Lengths>
				<SigData>AAEAAQIAAAEAAAAAAQABAQIAAH8=</SigData>
				<NoRepeats>0</NoRepeats>
				<IntraSigPause>0</IntraSigPause>
				<ToggleData />
			</IRPacket>
			<IRPacket xsi:type=""RedRat3ModulatedSignal"">
				<Name>Left Light Action 3 Pattern 2</Name>
				<UID>K0ce4PPuA0GxG7x2sqShXQ==</UID>
				<ModulationFreq>37470</ModulationFreq>
				<Lengths>
					<double>0.40349999999999997</double>
					<double>0.8285</double>
					<double>1.2225000000000001</double>
				</Lengths>
				<SigData>AAEAAQIAAAEAAAEAAAABAQEBAH8=</SigData>
				<NoRepeats>0</NoRepeats>
				<IntraSigPause>0</IntraSigPause>
				<ToggleData />
			</IRPacket>
			<IRPacket xsi:type=""RedRat3ModulatedSignal"">
				<Name>Left Light Action 3 Pattern 3</Name>
				<UID>DSqGEEe0R02um0UTGsLYug==</UID>
				<ModulationFreq>37470</ModulationFreq>
				<Lengths>
					<double>0.40650000000000003</double>
					<double>0.8275</double>
					<double>1.2255</double>
					<double>1.6184999999999998</double>
				</Lengths>
				<SigData>AAEAAQIAAAEAAAABAAABAQN/</SigData>
				<NoRepeats>0</NoRepeats>
				<IntraSigPause>0</IntraSigPause>
				<ToggleData />
			</IRPacket>
			<IRPacket xsi:type=""RedRat3ModulatedSignal"">
				<Name>Left Light Action 3 Pattern 4</Name>
				<UID>RfN2DDzTkE6ATVq/3kUCNg==</UID>
				<ModulationFreq>37647</ModulationFreq>
				<Lengths>
					<double>0.408</double>
					<double>0.8265</double>
					<double>1.2329999999999999</double>
				</Lengths>
				<SigData>AAEAAQIAAAEAAAIBAQEBAAB/</SigData>
				<NoRepeats>0</NoRepeats>
				<IntraSigPause>0</IntraSigPause>
				<ToggleData />
			</IRPacket>
			<IRPacket xsi:type=""RedRat3ModulatedSignal"">
				<Name>Left Light Action 3 Pattern 5</Name>
				<UID>7SeMWX4gYUWMCXXw53VL5g==</UID>
				<ModulationFreq>37647</ModulationFreq>
				<Lengths>
					<double>0.4145</double>
					<double>0.81300000000000006</double>
					<double>1.213</double>
				</Lengths>
				<SigData>AAEAAQIAAAEAAAAAAAEBAQJ/</SigData>
				<NoRepeats>0</NoRepeats>
				<IntraSigPause>0</IntraSigPause>
				<ToggleData />
			</IRPacket>
			<IRPacket xsi:type=""RedRat3ModulatedSignal"">
				<Name>Left Light Pattern 1</Name>
				<UID>n2oZGNbI10eL1V7VO80uOQ==</UID>
				<ModulationFreq>37470</ModulationFreq>
				<Lengths>
					<double>1.2305000000000002</double>
					<double>0.40900000000000003</double>
					<double>0.8254999999999999</double>
				</Lengths>
				<SigData>AAAAAQECAQEBAQIBAQAAAQF/</SigData>
				<NoRepeats>0</NoRepeats>
				<IntraSigPause>0</IntraSigPause>
				<ToggleData />
			</IRPacket>
			<IRPacket xsi:type=""RedRat3ModulatedSignal"">
				<Name>Left Light Pattern 2</Name>
				<UID>oUXk9iDRMU2U8eA4iWbTRg==</UID>
				<ModulationFreq>37470</ModulationFreq>
				<Lengths>
					<double>1.23</double>
					<double>0.4105</double>
					<double>0.8254999999999999</double>
				</Lengths>
				<SigData>AAAAAQECAQECAQEBAQACAgF/</SigData>
				<NoRepeats>0</NoRepeats>
				<IntraSigPause>0</IntraSigPause>
				<ToggleData />
			</IRPacket>
			<IRPacket xsi:type=""RedRat3ModulatedSignal"">
				<Name>Left Light Pattern 3</Name>
				<UID>OOiYQEbbBU2e9DwVPaPljw==</UID>
				<ModulationFreq>37470</ModulationFreq>
				<Lengths>
					<double>1.222</double>
					<double>0.4045</double>
					<double>0.828</double>
					<double>1.6355</double>
				</Lengths>
				<SigData>AAAAAQECAQEBAgEBAQADfw==</SigData>
				<NoRepeats>0</NoRepeats>
				<IntraSigPause>0</IntraSigPause>
				<ToggleData />
			</IRPacket>
			<IRPacket xsi:type=""RedRat3ModulatedSignal"">
				<Name>Left Light Pattern 4</Name>
				<UID>RNUuwsDs00OyJJFeXdt2zw==</UID>
				<ModulationFreq>37470</ModulationFreq>
				<Lengths>
					<double>1.2185</double>
					<double>0.4205</double>
					<double>0.82700000000000007</double>
				</Lengths>
				<SigData>AAAAAQECAQEAAgEAAgEBfw==</SigData>
				<NoRepeats>0</NoRepeats>
				<IntraSigPause>0</IntraSigPause>
				<ToggleData />
			</IRPacket>
			<IRPacket xsi:type=""RedRat3ModulatedSignal"">
				<Name>Left Light Pattern 5</Name>
				<UID>fwKsgRIGGUOhmCxKGme8nQ==</UID>
				<ModulationFreq>37383</ModulationFreq>
				<Lengths>
					<double>1.239</double>
					<double>0.4045</double>
					<double>0.83449999999999991</double>
				</Lengths>
				<SigData>AAAAAQECAQEBAQECAQAAfw==</SigData>
				<NoRepeats>0</NoRepeats>
				<IntraSigPause>0</IntraSigPause>
				<ToggleData />
			</IRPacket>
			<IRPacket xsi:type=""RedRat3ModulatedSignal"">
				<Name>Left Pattern 1</Name>
				<UID>eS8pulZymEaE2kijqeZYxQ==</UID>
				<ModulationFreq>37470</ModulationFreq>
				<Lengths>
					<double>1.2425</double>
					<double>0.40700000000000003</double>
					<double>0.8265</double>
					<double>2.4935</double>
				</Lengths>
				<SigData>AAEBAQABAQIBAQEBAgEBAwJ/</SigData>
				<NoRepeats>0</NoRepeats>
				<IntraSigPause>0</IntraSigPause>
				<ToggleData />
			</IRPacket>
			<IRPacket xsi:type=""RedRat3ModulatedSignal"">
				<Name>Left Pattern 2</Name>
				<UID>TUJi8ug06Ei4hi2eLvQYDg==</UID>
				<ModulationFreq>37647</ModulationFreq>
				<Lengths>
					<double>1.2435</double>
					<double>0.40549999999999997</double>
					<double>0.8305</double>
					<double>2.077</double>
				</Lengths>
				<SigData>AAEBAQABAQIBAQIBAQEBAwEBAX8=</SigData>
				<NoRepeats>0</NoRepeats>
				<IntraSigPause>0</IntraSigPause>
				<ToggleData />
			</IRPacket>
			<IRPacket xsi:type=""RedRat3ModulatedSignal"">
				<Name>Left Pattern 3</Name>
				<UID>uN83nG0ZfUujvr/XRtCjOA==</UID>
				<ModulationFreq>37470</ModulationFreq>
				<Lengths>
					<double>1.2455</double>
					<double>0.40499999999999997</double>
					<double>0.81300000000000006</double>
					<double>2.918</double>
				</Lengths>
				<SigData>AAEBAQABAQIBAQECAQEBAwF/</SigData>
				<NoRepeats>0</NoRepeats>
				<IntraSigPause>0</IntraSigPause>
				<ToggleData />
			</IRPacket>
			<IRPacket xsi:type=""RedRat3ModulatedSignal"">
				<Name>Left Pattern 4</Name>
				<UID>++25186H8U2TRtcRhGaHTA==</UID>
				<ModulationFreq>37383</ModulationFreq>
				<Lengths>
					<double>1.2349999999999999</double>
					<double>0.4025</double>
					<double>0.833</double>
					<double>2.0815</double>
				</Lengths>
				<SigData>AAEBAQABAQIBAQACAQMCfw==</SigData>
				<NoRepeats>0</NoRepeats>
				<IntraSigPause>0</IntraSigPause>
				<ToggleData />
			</IRPacket>
			<IRPacket xsi:type=""RedRat3ModulatedSignal"">
				<Name>Left Pattern 5</Name>
				<UID>UVO1dOhMVU6m8fS3F3TFrg==</UID>
				<ModulationFreq>37383</ModulationFreq>
				<Lengths>
					<double>1.2305000000000002</double>
					<double>0.415</double>
					<double>0.8254999999999999</double>
					<double>2.475</double>
				</Lengths>
				<SigData>AAEBAQABAQIBAQEBAQIBAwF/</SigData>
				<NoRepeats>0</NoRepeats>
				<IntraSigPause>0</IntraSigPause>
				<ToggleData />
			</IRPacket>
			<IRPacket xsi:type=""RedRat3ModulatedSignal"">
				<Name>Right Light Action 1 Pattern 1</Name>
				<UID>0Do3O+NeaUCPHIQd/k0d7Q==</UID>
				<ModulationFreq>37383</ModulationFreq>
				<Lengths>
					<double>0.40499999999999997</double>
					<double>0.809</double>
					<double>1.2405000000000002</double>
				</Lengths>
				<SigData>AAABAAEAAAAAAQAAAAABAAIAAAIAfw==</SigData>
				<NoRepeats>0</NoRepeats>
				<IntraSigPause>0</IntraSigPause>
				<ToggleData />
			</IRPacket>
			<IRPacket xsi:type=""RedRat3ModulatedSignal"">
				<Name>Right Light Action 1 Pattern 2</Name>
				<UID>SYRV9iFHQESAmQlUiESJHg==</UID>
				<ModulationFreq>37296</ModulationFreq>
				<Lengths>
					<double>0.4125</double>
					<double>0.81400000000000006</double>
					<double>1.222</double>
				</Lengths>
				<SigData>AAABAAEAAAAAAQAAAQAAAAIAAAABfw==</SigData>
				<NoRepeats>0</NoRepeats>
				<IntraSigPause>0</IntraSigPause>
				<ToggleData />
			</IRPacket>
			<IRPacket xsi:type=""RedRat3ModulatedSignal"">
				<Name>Right Light Action 1 Pattern 3</Name>
				<UID>epOj7kTb2kK5iudbwYveSg==</UID>
				<ModulationFreq>37470</ModulationFreq>
				<Lengths>
					<double>0.406</double>
					<double>0.81800000000000006</double>
					<double>1.2455</double>
				</Lengths>
				<SigData>AAABAAEAAAAAAQAAAAEAAAIAAAEAfw==</SigData>
				<NoRepeats>0</NoRepeats>
				<IntraSigPause>0</IntraSigPause>
				<ToggleData />
			</IRPacket>
			<IRPacket xsi:type=""RedRat3ModulatedSignal"">
				<Name>Right Light Action 1 Pattern 4</Name>
				<UID>e9sm8K5Za0yMd6j97byZ+A==</UID>
				<ModulationFreq>37470</ModulationFreq>
				<Lengths>
					<double>0.40499999999999997</double>
					<double>0.8055</double>
					<double>1.2195</double>
				</Lengths>
				<SigData>AAABAAEAAAAAAQAAAgECAAAAAH8=</SigData>
				<NoRepeats>0</NoRepeats>
				<IntraSigPause>0</IntraSigPause>
				<ToggleData />
			</IRPacket>
			<IRPacket xsi:type=""RedRat3ModulatedSignal"">
				<Name>Right Light Action 1 Pattern 5</Name>
				<UID>SjRNzybmBUuao+GIcWp/cg==</UID>
				<ModulationFreq>37470</ModulationFreq>
				<Lengths>
					<double>0.41100000000000003</double>
					<double>0.8235</double>
					<double>1.204</double>
				</Lengths>
				<SigData>AAABAAEAAAAAAQAAAAAAAQIAAH8=</SigData>
				<NoRepeats>0</NoRepeats>
				<IntraSigPause>0</IntraSigPause>
				<ToggleData />
			</IRPacket>
			<IRPacket xsi:type=""RedRat3ModulatedSignal"">
				<Name>Right Light Action 2 Pattern 1</Name>
				<UID>h9059GsLvkGeq9edM3HoFQ==</UID>
				<ModulationFreq>37209</ModulationFreq>
				<Lengths>
					<double>0.8315</double>
					<double>0.40850000000000003</double>
					<double>1.2345</double>
				</Lengths>
				<SigData>AAEBAQABAQEBAAEBAQEAAQEBAQEBAgF/</SigData>
				<NoRepeats>0</NoRepeats>
				<IntraSigPause>0</IntraSigPause>
				<ToggleData />
			</IRPacket>
			<IRPacket xsi:type=""RedRat3ModulatedSignal"">
				<Name>Right Light Action 2 Pattern 2</Name>
				<UID>A7bwECMH4kCeECiTZWpEnw==</UID>
				<ModulationFreq>37470</ModulationFreq>
				<Lengths>
					<double>0.8225</double>
					<double>0.40549999999999997</double>
				</Lengths>
				<SigData>AAEBAQABAQEBAAEBAAEBAQEBAQEBAQB/</SigData>
				<NoRepeats>0</NoRepeats>
				<IntraSigPause>0</IntraSigPause>
				<ToggleData />
			</IRPacket>
			<IRPacket xsi:type=""RedRat3ModulatedSignal"">
				<Name>Right Light Action 2 Pattern 3</Name>
				<UID>ElZP6sNmtE2wFl+PSkRV2g==</UID>
				<ModulationFreq>37647</ModulationFreq>
				<Lengths>
					<double>0.82700000000000007</double>
					<double>0.40299999999999997</double>
				</Lengths>
				<SigData>AAEBAQABAQEBAAEBAQABAQEBAQEBAAF/AAEBAQABAQEBAAEBAQABAQEBAQEBAAF/</SigData>
				<NoRepeats>1</NoRepeats>
				<IntraSigPause>94.9045</IntraSigPause>
				<ToggleData />
			</IRPacket>
			<IRPacket xsi:type=""RedRat3ModulatedSignal"">
				<Name>Right Light Action 2 Pattern 4</Name>
				<UID>Z+Brd+on5UizBDc2T8oTeg==</UID>
				<ModulationFreq>37470</ModulationFreq>
				<Lengths>
					<double>0.8295</double>
					<double>0.406</double>
					<double>1.2045000000000001</double>
				</Lengths>
				<SigData>AAEBAQABAQEBAAEBAgABAQEBAQEBfw==</SigData>
				<NoRepeats>0</NoRepeats>
				<IntraSigPause>0</IntraSigPause>
				<ToggleData />
			</IRPacket>
			<IRPacket xsi:type=""RedRat3ModulatedSignal"">
				<Name>Right Light Action 2 Pattern 5</Name>
				<UID>yJqJ6EO0+EGedMg3/tG0ew==</UID>
				<ModulationFreq>37647</ModulationFreq>
				<Lengths>
					<double>0.8275</double>
					<double>0.40700000000000003</double>
				</Lengths>
				<SigData>AAEBAQABAQEBAAEBAQEBAAEBAQEBfw==</SigData>
				<NoRepeats>0</NoRepeats>
				<IntraSigPause>0</IntraSigPause>
				<ToggleData />
			</IRPacket>
			<IRPacket xsi:type=""RedRat3ModulatedSignal"">
				<Name>Right Light Action 3 Pattern 1</Name>
				<UID>uoVA+mXy3kCPFlkIRl+tjw==</UID>
				<ModulationFreq>37296</ModulationFreq>
				<Lengths>
					<double>0.408</double>
					<double>0.828</double>
					<double>1.2329999999999999</double>
				</Lengths>
				<SigData>AAEAAAEAAAAAAQAAAAABAAEBAAIAfw==</SigData>
				<NoRepeats>0</NoRepeats>
				<IntraSigPause>0</IntraSigPause>
				<ToggleData />
			</IRPacket>
			<IRPacket xsi:type=""RedRat3ModulatedSignal"">
				<Name>Right Light Action 3 Pattern 2</Name>
				<UID>HyTdkVAlxE6crDrRcje0FA==</UID>
				<ModulationFreq>37647</ModulationFreq>
				<Lengths>
					<double>0.4075</double>
					<double>0.8235</double>
				</Lengths>
				<SigData>AAEAAAEAAAAAAQAAAQAAAAEBAAABfw==</SigData>
				<NoRepeats>0</NoRepeats>
				<IntraSigPause>0</IntraSigPause>
				<ToggleData />
			</IRPacket>
			<IRPacket xsi:type=""RedRat3ModulatedSignal"">
				<Name>Right Light Action 3 Pattern 3</Name>
				<UID>60NOZreod0G/y7WMJUTX0g==</UID>
				<ModulationFreq>37296</ModulationFreq>
				<Lengths>
					<double>0.40499999999999997</double>
					<double>0.8265</double>
				</Lengths>
				<SigData>AAEAAAEAAAAAAQAAAAEAAAEBAAEAfw==</SigData>
				<NoRepeats>0</NoRepeats>
				<IntraSigPause>0</IntraSigPause>
				<ToggleData />
			</IRPacket>
			<IRPacket xsi:type=""RedRat3ModulatedSignal"">
				<Name>Right Light Action 3 Pattern 4</Name>
				<UID>YH8kT0Cp80SNpYF2jF0gLA==</UID>
				<ModulationFreq>37470</ModulationFreq>
				<Lengths>
					<double>0.40549999999999997</double>
					<double>0.833</double>
					<double>1.218</double>
				</Lengths>
				<SigData>AAEAAAEAAAAAAQAAAgEBAQAAAH8=</SigData>
				<NoRepeats>0</NoRepeats>
				<IntraSigPause>0</IntraSigPause>
				<ToggleData />
			</IRPacket>
			<IRPacket xsi:type=""RedRat3ModulatedSignal"">
				<Name>Right Light Action 3 Pattern 5</Name>
				<UID>HsGdzU1oLkysQwDEk7BL0Q==</UID>
				<ModulationFreq>37647</ModulationFreq>
				<Lengths>
					<double>0.40099999999999997</double>
					<double>0.8285</double>
				</Lengths>
				<SigData>AAEAAAEAAAAAAQAAAAAAAQEBAH8=</SigData>
				<NoRepeats>0</NoRepeats>
				<IntraSigPause>0</IntraSigPause>
				<ToggleData />
			</IRPacket>
			<IRPacket xsi:type=""RedRat3ModulatedSignal"">
				<Name>Right Light Pattern 1</Name>
				<UID>xLl1GHYkJ0iO5nGgjgbaiQ==</UID>
				<ModulationFreq>37296</ModulationFreq>
				<Lengths>
					<double>1.2145000000000001</double>
					<double>0.8265</double>
					<double>0.4095</double>
				</Lengths>
				<SigData>AAEBAgICAgECAgICAQICAAIAAn8=</SigData>
				<NoRepeats>0</NoRepeats>
				<IntraSigPause>0</IntraSigPause>
				<ToggleData />
			</IRPacket>
			<IRPacket xsi:type=""RedRat3ModulatedSignal"">
				<Name>Right Light Pattern 2</Name>
				<UID>CgDcw7Th3U6IY0cJTAhZew==</UID>
				<ModulationFreq>37470</ModulationFreq>
				<Lengths>
					<double>1.2265</double>
					<double>0.8205</double>
					<double>0.40700000000000003</double>
				</Lengths>
				<SigData>AAEBAgICAgECAgECAgICAAICAX8=</SigData>
				<NoRepeats>0</NoRepeats>
				<IntraSigPause>0</IntraSigPause>
				<ToggleData />
			</IRPacket>
			<IRPacket xsi:type=""RedRat3ModulatedSignal"">
				<Name>Right Light Pattern 3</Name>
				<UID>Wfzn9bfI4kapJUtGMjROdw==</UID>
				<ModulationFreq>37470</ModulationFreq>
				<Lengths>
					<double>1.2505000000000002</double>
					<double>0.8265</double>
					<double>0.40299999999999997</double>
				</Lengths>
				<SigData>AAEBAgICAgECAgIBAgICAAIBAn8=</SigData>
				<NoRepeats>0</NoRepeats>
				<IntraSigPause>0</IntraSigPause>
				<ToggleData />
			</IRPacket>
			<IRPacket xsi:type=""RedRat3ModulatedSignal"">
				<Name>Right Light Pattern 4</Name>
				<UID>YNP4QGCQxUClQ17y66bfsw==</UID>
				<ModulationFreq>37383</ModulationFreq>
				<Lengths>
					<double>1.2394999999999998</double>
					<double>0.828</double>
					<double>0.41100000000000003</double>
				</Lengths>
				<SigData>AAEBAgICAgECAgABAgACAgJ/AAEBAgICAgECAgABAgACAgJ/</SigData>
				<NoRepeats>1</NoRepeats>
				<IntraSigPause>92.5895</IntraSigPause>
				<ToggleData />
			</IRPacket>
			<IRPacket xsi:type=""RedRat3ModulatedSignal"">
				<Name>Right Light Pattern 5</Name>
				<UID>agTDAY4dQEa1cPsira7ICQ==</UID>
				<ModulationFreq>37296</ModulationFreq>
				<Lengths>
					<double>1.228</double>
					<double>0.825</double>
					<double>0.40650000000000003</double>
				</Lengths>
				<SigData>AAEBAgICAgECAgICAgECAAJ/</SigData>
				<NoRepeats>0</NoRepeats>
				<IntraSigPause>0</IntraSigPause>
				<ToggleData />
			</IRPacket>
			<IRPacket xsi:type=""RedRat3ModulatedSignal"">
				<Name>Right Pattern 1</Name>
				<UID>cLjI4Gzvj0ygS37uDb3kIw==</UID>
				<ModulationFreq>37470</ModulationFreq>
				<Lengths>
					<double>1.2525</double>
					<double>0.404</double>
					<double>0.83100000000000007</double>
					<double>1.6745</double>
				</Lengths>
				<SigData>AAEAAQEBAQIBAQEBAgEBAwECAX8=</SigData>
				<NoRepeats>0</NoRepeats>
				<IntraSigPause>0</IntraSigPause>
				<ToggleData />
			</IRPacket>
			<IRPacket xsi:type=""RedRat3ModulatedSignal"">
				<Name>Right Pattern 2</Name>
				<UID>jdA7Z3ATYkCwDaXuOfcvPA==</UID>
				<ModulationFreq>37296</ModulationFreq>
				<Lengths>
					<double>1.2455</double>
					<double>0.4075</double>
					<double>0.8254999999999999</double>
					<double>1.6455</double>
				</Lengths>
				<SigData>AAEAAQEBAQIBAQIBAQEBAwB/</SigData>
				<NoRepeats>0</NoRepeats>
				<IntraSigPause>0</IntraSigPause>
				<ToggleData />
			</IRPacket>
			<IRPacket xsi:type=""RedRat3ModulatedSignal"">
				<Name>Right Pattern 3</Name>
				<UID>/w6xSUbWlEeoCqJgBh1Qcw==</UID>
				<ModulationFreq>37383</ModulationFreq>
				<Lengths>
					<double>1.2415</double>
					<double>0.40549999999999997</double>
					<double>0.83</double>
					<double>1.6615</double>
				</Lengths>
				<SigData>AAEAAQEBAQIBAQECAQEBAwEBAX8=</SigData>
				<NoRepeats>0</NoRepeats>
				<IntraSigPause>0</IntraSigPause>
				<ToggleData />
			</IRPacket>
			<IRPacket xsi:type=""RedRat3ModulatedSignal"">
				<Name>Right Pattern 4</Name>
				<UID>O9No+qf35E6OZCFcfWLSsg==</UID>
				<ModulationFreq>37209</ModulationFreq>
				<Lengths>
					<double>1.2385</double>
					<double>0.4025</double>
					<double>0.833</double>
					<double>1.674</double>
				</Lengths>
				<SigData>AAEAAQEBAQIBAQACAQMCfw==</SigData>
				<NoRepeats>0</NoRepeats>
				<IntraSigPause>0</IntraSigPause>
				<ToggleData />
			</IRPacket>
			<IRPacket xsi:type=""RedRat3ModulatedSignal"">
				<Name>Right Pattern 5</Name>
				<UID>98uazY52g0+F+MnsD0OPHA==</UID>
				<ModulationFreq>37470</ModulationFreq>
				<Lengths>
					<double>1.2185</double>
					<double>0.4165</double>
					<double>0.829</double>
					<double>1.656</double>
				</Lengths>
				<SigData>AAEAAQEBAQIBAQEBAQIBAwF/</SigData>
				<NoRepeats>0</NoRepeats>
				<IntraSigPause>0</IntraSigPause>
				<ToggleData />
			</IRPacket>
		</Signals>
	</AVDevice>	
  </AVDevices>
</AVDeviceDB>
";

        /// <summary>
        /// Built once, in a static initializer, because the XmlSerializer constructor that takes an
        /// XmlRootAttribute produces a new generated serialization assembly on each call. The
        /// framework caches that assembly only for the simpler constructors, so building one per
        /// CreateDB call would add cost and memory every time. This initializer runs when the class
        /// is first touched. If the serializer cannot be built for GarnotiaAVDeviceDB, the error
        /// surfaces as a TypeInitializationException on that first use, and on every later use of
        /// the class.
        /// </summary>
        private static readonly XmlSerializer cachedDbSerializer = new XmlSerializer(typeof(GarnotiaAVDeviceDB), new XmlRootAttribute("AVDeviceDB"));

        /// <summary>
        /// Builds a new database object from the embedded catalogue on every call. Callers get
        /// their own instance, and only the serializer is reused between calls.
        /// </summary>
        static public AVDeviceDB CreateDB()
        {
            // A new reader is made on each call because reading moves it to the end of the text
            // and it cannot be rewound for a second Deserialize. Reading straight from the
            // in-memory string means there is no file or resource lookup and no byte-encoding
            // step. The text is parsed in full each time, so the cost of a call grows with the
            // size of the catalogue above.
            StringReader xmlStream = new StringReader(xmlString);
            // The root name is given explicitly so that the AVDeviceDB element in the text maps
            // onto GarnotiaAVDeviceDB. Without it the serializer would expect a root element named
            // after that type, and deserialization would fail.
            XmlSerializer dbSerializer = cachedDbSerializer;
            // Malformed XML or an unknown xsi:type makes Deserialize throw rather than return. The
            // as-cast gives null only if the object read is not an GarnotiaAVDeviceDB. The result
            // must be assignable to AVDeviceDB for this line to compile.
            return dbSerializer.Deserialize(xmlStream) as GarnotiaAVDeviceDB;
        }
    }
}
