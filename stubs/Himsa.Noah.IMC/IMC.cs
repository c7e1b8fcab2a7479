// Stand-in for the Noah 4 host's IMC contracts: the interfaces a measurement module (server) and a fitting module (client) talk through.
namespace Himsa.Noah.IMC
{
    /// <summary>The measurement module's side, handed to the client by ServerReady.</summary>
    public interface IIMCServer
    {
        int Command(int commandID, int info, out object data);
        void Stop();
    }

    /// <summary>The extended server side, with data passed in both directions.</summary>
    public interface IIMCServerEx : IIMCServer
    {
        void CommandEx(int commandID, int info, ref object data, ref int result);
    }

    /// <summary>The fitting module's side, that launched the measurement module.</summary>
    public interface IIMCClient
    {
        void ServerReady(ref object imcServer);
        void DataReady(object data);
    }
}
