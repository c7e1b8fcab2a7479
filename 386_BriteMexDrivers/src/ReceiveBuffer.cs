using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using BriteMex.Diagnostics;

namespace BriteMex.Drivers
{
    /// <summary>
    /// Turns the bytes the device sends into calls on the token handler. A reply is a packet of
    /// tokens separated by spaces and ended by ';', a bracket or a line break; quoted strings may
    /// hold any of these, with '\' escaping the next character. The first token names the handler
    /// method, the others are its arguments, converted to the parameter types (an array parameter
    /// takes as many values as its ArrayLength attribute says). Bytes of an unfinished packet are
    /// kept until the rest arrives.
    /// </summary>
    public class ReceiveBuffer
    {
        private readonly object tokenHandler;
        private readonly bool showVuEvents;
        private readonly bool showHeartBeat;
        private readonly Dictionary<string, List<KeyValuePair<MethodInfo, DynamicMethodDelegate>>> handlers =
            new Dictionary<string, List<KeyValuePair<MethodInfo, DynamicMethodDelegate>>>(StringComparer.Ordinal);

        private readonly List<string> tokens = new List<string>();
        private readonly StringBuilder token = new StringBuilder();
        private IState state = AlligatorBaseStates.WhiteSpace;
        private bool inToken;
        private string lastReply = string.Empty;

        public ReceiveBuffer(object tokenHandler)
            : this(tokenHandler, false, false)
        {
        }

        public ReceiveBuffer(object tokenHandler, bool showVuEvents)
            : this(tokenHandler, showVuEvents, false)
        {
        }

        /// <param name="showVuEvents">Whether VU meter replies are written to the trace.</param>
        /// <param name="showHeartBeat">Whether heart beat acknowledges are written to the trace.</param>
        public ReceiveBuffer(object tokenHandler, bool showVuEvents, bool showHeartBeat)
        {
            if (tokenHandler == null)
                throw new ArgumentNullException("tokenHandler");
            this.tokenHandler = tokenHandler;
            this.showVuEvents = showVuEvents;
            this.showHeartBeat = showHeartBeat;

            foreach (MethodInfo method in tokenHandler.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public))
            {
                if (method.IsSpecialName || method.DeclaringType == typeof(object))
                    continue;
                List<KeyValuePair<MethodInfo, DynamicMethodDelegate>> overloads;
                if (!handlers.TryGetValue(method.Name, out overloads))
                    handlers.Add(method.Name, overloads = new List<KeyValuePair<MethodInfo, DynamicMethodDelegate>>());
                MethodInfo target = method;
                overloads.Add(new KeyValuePair<MethodInfo, DynamicMethodDelegate>(method, (t, args) => target.Invoke(t, args)));
            }
        }

        /// <summary>
        /// Set while a command waits for a particular reply: a reply "X" then goes to the handler
        /// method of that name when it is "ReplyX".
        /// </summary>
        public string ReplyToken { get; set; }

        /// <summary>
        /// Reads what the stream holds (Length gives the bytes waiting) and handles every complete
        /// reply in it. The first reply that cannot be handled is thrown once the rest is read.
        /// </summary>
        public void ReceiveData(Stream stream)
        {
            int length = (int)stream.Length;
            if (length <= 0)
                return;
            byte[] buffer = new byte[length];
            int read = stream.Read(buffer, 0, length);

            Exception error = null;
            lock (this)
            {
                for (int i = 0; i < read; i++)
                {
                    try
                    {
                        Receive((char)buffer[i]);
                    }
                    catch (Exception ex)
                    {
                        if (error == null)
                            error = ex;
                    }
                }
            }
            if (error != null)
                throw error;
        }

        /// <summary>
        /// Drops the part of a reply received so far.
        /// </summary>
        public void Flush()
        {
            lock (this)
            {
                tokens.Clear();
                token.Length = 0;
                inToken = false;
                state = AlligatorBaseStates.WhiteSpace;
            }
        }

        /// <summary>
        /// The last reply handled, as text.
        /// </summary>
        public string Get_last_parser_filter_reply()
        {
            return lastReply;
        }

        private void Receive(char rxChar)
        {
            state = state.GetNextState(rxChar);

            if (state == AlligatorBaseStates.Data)
            {
                token.Append(rxChar);
                inToken = true;
            }
            else if (state == AlligatorBaseStates.StringStart)
            {
                EndToken();
                inToken = true;
            }
            else if (state == AlligatorBaseStates.StringData)
            {
                token.Append(rxChar);
            }
            else if (state == AlligatorBaseStates.StringEnd || state == AlligatorBaseStates.WhiteSpace)
            {
                EndToken();
            }
            else if (state == AlligatorBaseStates.EndOfPacket)
            {
                EndToken();
                if (tokens.Count > 0)
                {
                    string[] packet = tokens.ToArray();
                    tokens.Clear();
                    Dispatch(packet);
                }
            }
            // Escape: the backslash itself is not part of the string.
        }

        private void EndToken()
        {
            if (inToken)
            {
                tokens.Add(token.ToString());
                token.Length = 0;
                inToken = false;
            }
        }

        private void Dispatch(string[] packet)
        {
            string name = packet[0];
            string reply = string.Join(" ", packet);
            lastReply = reply;

            bool vu = name == "VMS" || name == "VME";
            bool heartBeat = name == "HACK";
            if ((!vu || showVuEvents) && (!heartBeat || showHeartBeat))
                OdsTrace.Instance.WriteVerbose("Received: '" + reply + "'");

            if (ReplyToken != null && ReplyToken == "Reply" + name && handlers.ContainsKey(ReplyToken))
                name = ReplyToken;

            List<KeyValuePair<MethodInfo, DynamicMethodDelegate>> overloads;
            if (!handlers.TryGetValue(name, out overloads))
                throw new DeviceException("Unknown reply '" + reply + "'");

            string[] values = packet.Skip(1).ToArray();
            foreach (var overload in overloads)
            {
                object[] args;
                if (TryConvert(overload.Key.GetParameters(), values, out args))
                {
                    try
                    {
                        overload.Value(tokenHandler, args);
                    }
                    catch (TargetInvocationException ex)
                    {
                        throw new DeviceException("Invalid reply '" + reply + "': " + ex.InnerException.Message, ex.InnerException);
                    }
                    return;
                }
            }
            throw new DeviceException("Invalid reply '" + reply + "': arguments do not fit " + name);
        }

        private static bool TryConvert(ParameterInfo[] parameters, string[] values, out object[] args)
        {
            args = new object[parameters.Length];
            int next = 0;
            for (int i = 0; i < parameters.Length; i++)
            {
                Type type = parameters[i].ParameterType;
                if (type.IsArray)
                {
                    var length = (ArrayLengthAttribute)Attribute.GetCustomAttribute(parameters[i], typeof(ArrayLengthAttribute));
                    int count = length != null ? length.Length : values.Length - next;
                    if (next + count > values.Length)
                        return false;
                    Array array = Array.CreateInstance(type.GetElementType(), count);
                    for (int j = 0; j < count; j++)
                    {
                        object element;
                        if (!TryConvert(values[next++], type.GetElementType(), out element))
                            return false;
                        array.SetValue(element, j);
                    }
                    args[i] = array;
                }
                else
                {
                    if (next >= values.Length || !TryConvert(values[next++], type, out args[i]))
                        return false;
                }
            }
            return next == values.Length;
        }

        private static bool TryConvert(string value, Type type, out object result)
        {
            result = null;
            if (type == typeof(string))
            {
                result = value;
                return true;
            }
            try
            {
                result = Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
                return true;
            }
            catch (FormatException)
            {
                return false;
            }
            catch (OverflowException)
            {
                return false;
            }
        }
    }
}
