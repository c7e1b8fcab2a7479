/*
 * Exposes an inherited transducer calibration state write through explicit interface members. It
 * translates a nullable channel into the two portable speech socket ids and passes the validity
 * flag straight through to the base command.
 */
using BriteMex.Plugin.Aud;

namespace BriteMex.Plugin.Aud.Data
{
     class OverrideWriteTransducerCalibStateCommand : WriteTransducerCalibStateCommand, IOverrideWriteTransducerCalibStateCommand
    {
         #region IOverrideTransducerCalibState members
         Channel? IOverrideWriteTransducerCalibStateCommand.Channel
         {
             get
             {
                 // Only the two portable speech sockets map to a channel, and any other socket id
                 // reads as null.
                 if (base.SocketId == SocketId.PortableSpeech)
                 {return Channel.Left;}
                 else if (base.SocketId == SocketId.PortableSpeechNbn)
                 {return Channel.Right;}
                 return null;
             }
             set
             {
                 // Null, or any channel other than Right, selects the Left socket, so setting null
                 // reads back as Left.
                 if (value != null)
                 {
                     if (value == Channel.Left)
                     {base.SocketId = SocketId.PortableSpeech;}
                     else if (value == Channel.Right)
                     {base.SocketId = SocketId.PortableSpeechNbn;}
                     else
                     {
                         base.SocketId = SocketId.PortableSpeech;
                     }
                 }
                 else
                 {
                     base.SocketId = SocketId.PortableSpeech;
                 }
             }
         }

         bool IOverrideWriteTransducerCalibStateCommand.CalibrationValid
         {
             get
             {
                 return base.CalibrationValid;
             }
             set
             {
                 base.CalibrationValid = value;
             }
         }
         #endregion
    }
}
