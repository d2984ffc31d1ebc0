namespace MeasurePro.Models
{
    /// <summary>
    /// Keep-alive reply of the PLC/SPC TCP protocol: serializes to {"Ping":value}, e.g. {"Ping":"Pong"}
    /// (the receive handlers read the same "Ping" key, PLCProtocolIdentifiers.Ping).
    /// </summary>
    public class PingPongMessage<T>
    {
        public T Ping { get; set; }

        public PingPongMessage(T ping)
        {
            Ping = ping;
        }
    }
}
