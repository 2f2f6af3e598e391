// The plain stand-in of the game's server (not the game's server rebuilt): on 127.0.0.1 only, it speaks the client's
// transport (uint16 big-endian length framing, the goscon-style handshake, 0-packed sproto header `package` + body)
// through the project's own Protocol table and SprotoType classes. It creates accounts (kept in memory for the run),
// logs them in, loads a new player (the beginner's towers), holds each player's name (Rename) and level for the
// questions about players (GetPlayerInfo, PvpRank's own entry), and answers any other request that has a response
// type with that response, code 0, the request's fields that the response has under the same name carried back, its
// other lists, maps and strings empty (PvpMatch: code 1, no match). It sends no push of its own and logs each
// message it gets by name with its fields. Its HTTP side (version check, data update, notice) is HttpServer, which Main
// starts beside it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using Sproto;
using SprotoType;

public class GameServer
{
    public int m_port;
    // the loopback address it listens on (a test takes one of its own: the HTTP port is fixed)
    public IPAddress m_address = IPAddress.Loopback;

    private TcpListener m_listener;
    private readonly Dictionary<long, string> m_accounts = new Dictionary<long, string>();
    // the players loaded, by uid: what the questions about players are answered with
    private readonly Dictionary<long, player.Basic> m_players = new Dictionary<long, player.Basic>();
    private readonly List<TcpClient> m_clients = new List<TcpClient>();
    private long m_next_uid = 10000;
    private int m_next_client_id;

    public static void Main(string[] args)
    {
        GameServer server = new GameServer();
        server.Start(args.Length > 0 ? int.Parse(args[0]) : Setting.ServerPort);
        Console.WriteLine("GameServer stand-in listening on 127.0.0.1:" + server.m_port);
        HttpServer http = new HttpServer();
        http.Start(server.m_address);
        Console.WriteLine("HTTP on " + http.m_root);
        Thread.Sleep(Timeout.Infinite);
    }

    // port 0 takes a free one (m_port says which)
    public void Start(int port)
    {
        m_listener = new TcpListener(m_address, port);
        m_listener.Start();
        m_port = ((IPEndPoint)m_listener.LocalEndpoint).Port;
        Thread thread = new Thread(Accept);
        thread.IsBackground = true;
        thread.Start();
    }

    public void Stop()
    {
        m_listener.Stop();
        lock (m_clients)
        {
            foreach (TcpClient client in m_clients) client.Close();
        }
    }

    private void Accept()
    {
        try
        {
            while (true)
            {
                TcpClient client = m_listener.AcceptTcpClient();
                lock (m_clients) m_clients.Add(client);
                Thread thread = new Thread(() => Serve(client));
                thread.IsBackground = true;
                thread.Start();
            }
        }
        catch (SocketException) { }
        catch (ObjectDisposedException) { }
        catch (InvalidOperationException) { }   // stopped before it listened
    }

    private void Serve(TcpClient client)
    {
        NetworkStream stream = client.GetStream();
        try
        {
            byte[] handshake = ReadPacket(stream);
            if (handshake == null) return;
            string[] lines = Encoding.UTF8.GetString(handshake).Split('\n');
            if (lines[0] != "0")
            {
                // a reconnect: nothing to resume here, the client restarts
                Console.WriteLine("reconnect of client " + lines[0] + " refused (406)");
                WritePacket(stream, Encoding.UTF8.GetBytes("0\n406\n"));
                return;
            }
            ulong key = NetCrypt.DH_exchange(NetCrypt.RandomKey());
            int id = Interlocked.Increment(ref m_next_client_id);
            WritePacket(stream, Encoding.UTF8.GetBytes(id + "\n" + Convert.ToBase64String(BitConverter.GetBytes(key)) + "\n"));
            Console.WriteLine("client " + id + " connected");
            byte[] packet;
            long uid = 0;   // the account this client logged in as
            while ((packet = ReadPacket(stream)) != null) Answer(stream, packet, ref uid);
        }
        catch (IOException) { }
        catch (ObjectDisposedException) { }
        catch (Exception e)
        {
            Console.WriteLine(e);
        }
        finally
        {
            client.Close();
            lock (m_clients) m_clients.Remove(client);
        }
    }

    private static byte[] ReadPacket(Stream stream)
    {
        byte[] head = ReadBytes(stream, SprotoMessageHeader.Size);
        return head == null ? null : ReadBytes(stream, new SprotoMessageHeader(head).MessageLength);
    }

    private static byte[] ReadBytes(Stream stream, int count)
    {
        byte[] data = new byte[count];
        for (int read = 0, n; read < count; read += n)
        {
            n = stream.Read(data, read, count - read);
            if (n <= 0) return null;
        }
        return data;
    }

    private static void WritePacket(Stream stream, byte[] data)
    {
        stream.Write(new SprotoMessageHeader((ushort)data.Length).GetBytes(), 0, SprotoMessageHeader.Size);
        stream.Write(data, 0, data.Length);
    }

    private void Answer(Stream stream, byte[] packet, ref long uid)
    {
        byte[] data = new SprotoPack().unpack(packet);
        package head = new package();
        int headLength = head.init(data);
        int id = (int)head.type;
        ProtocolFunctionDictionary.MetaInfo meta = Protocol.Instance.Protocol[id];
        SprotoTypeBase request = null;
        if (meta != null && meta.Request.Value != null && data.Length > headLength)
        {
            byte[] body = new byte[data.Length - headLength];
            Buffer.BlockCopy(data, headLength, body, 0, body.Length);
            request = Protocol.Instance.Protocol.GenRequest(id, body);
        }
        Console.WriteLine("got " + (MessageId)id + " (" + id + ")" + (request == null ? "" : " " + request));
        if (meta == null) return;
        if (!meta.Response.HasValue || !head.HasSession || head.session <= 0) return;

        package reply = new package();
        reply.type = id;
        reply.session = head.session;
        byte[] header = reply.encode();
        SprotoTypeBase response = Respond(id, request, meta.Response.Value.Key, ref uid);
        byte[] content = response == null ? new byte[0] : response.encode();
        byte[] message = new byte[header.Length + content.Length];
        Buffer.BlockCopy(header, 0, message, 0, header.Length);
        Buffer.BlockCopy(content, 0, message, header.Length, content.Length);
        WritePacket(stream, new SprotoPack().pack(message));
    }

    private SprotoTypeBase Respond(int id, SprotoTypeBase request, Type type, ref long uid)
    {
        switch ((MessageId)id)
        {
            case MessageId.Create: return Create();
            case MessageId.Login:
                Login.response login = Login((Login.request)request);
                if (login.errcode == 0) uid = login.uid;
                return login;
            case MessageId.LoadPlayer: return LoadPlayerResponse((LoadPlayer.request)request);
            case MessageId.UseItemRename:
                UseItemRename.request rename = (UseItemRename.request)request;
                lock (m_players)
                {
                    if (m_players.ContainsKey(uid) && rename != null && rename.HasName)
                    {
                        m_players[uid].name = rename.name;
                    }
                }
                break;
            case MessageId.GetPlayerInfo:
                GetPlayerInfo.response info = (GetPlayerInfo.response)Empty(type);
                lock (m_players)
                {
                    if (request != null && ((GetPlayerInfo.request)request).HasUids)
                    {
                        foreach (long asked in ((GetPlayerInfo.request)request).uids)
                        {
                            if (m_players.ContainsKey(asked)) info.players[asked] = VisiPlayer(asked, m_players[asked]);
                        }
                    }
                }
                return info;
            case MessageId.SyncTime:
                SyncTime.response time = new SyncTime.response();
                time.timestamp = Now;
                return time;
            case MessageId.SignGetTimestamp:
                // the next day of the daily sign-in starts at the next midnight (UTC) of the server's clock
                SignGetTimestamp.response sign = new SignGetTimestamp.response();
                sign.ts = (Now / 86400 + 1) * 86400;
                return sign;
            case MessageId.PvpMatch:
                // no second player here, so no match is made: code 1, the client's "matching failed"
                PvpMatch.response match = (PvpMatch.response)Plain(type, request);
                match.code = 1;
                return match;
            case MessageId.PvpRank:
                // the client shows the player's own rank info on every success: the asker's uid, name and level
                PvpRank.response rank = (PvpRank.response)Plain(type, request);
                rank.self_rankinfo = (pvp.PvpCountryRank)Empty(typeof(pvp.PvpCountryRank));
                rank.self_rankinfo.player = (player.BasicPlayer)Empty(typeof(player.BasicPlayer));
                lock (m_players)
                {
                    if (m_players.ContainsKey(uid))
                    {
                        rank.self_rankinfo.player.uid = uid;
                        rank.self_rankinfo.player.name = m_players[uid].name;
                        rank.self_rankinfo.player.level = m_players[uid].level;
                    }
                }
                return rank;
        }
        return type == null ? null : Plain(type, request);
    }

    // a plain reply: empty, with the request's fields that the response has under the same name (set ones only)
    private static SprotoTypeBase Plain(Type type, SprotoTypeBase request)
    {
        SprotoTypeBase message = Empty(type);
        if (request == null) return message;
        foreach (PropertyInfo field in request.GetType().GetProperties())
        {
            PropertyInfo has = request.GetType().GetProperty("Has" + field.Name,
                BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase);
            PropertyInfo same = type.GetProperty(field.Name);
            if (has != null && (bool)has.GetValue(request)
                && same != null && same.CanWrite && same.PropertyType == field.PropertyType)
            {
                same.SetValue(message, field.GetValue(request));
            }
        }
        return message;
    }

    // what it holds of a player, as another player sees it: uid, name, level, the card set it was given
    private static player.VisiPlayer VisiPlayer(long uid, player.Basic basic)
    {
        player.VisiPlayer visit = (player.VisiPlayer)Empty(typeof(player.VisiPlayer));
        visit.uid = uid;
        visit.name = basic.name;
        visit.level = basic.level;
        visit.card_sets = new player.CardSet();   // a copy: a message is encoded by one thread at a time
        visit.card_sets.number = basic.card_sets.number;
        visit.card_sets.hero = basic.card_sets.hero;
        visit.card_sets.towers = new List<long>(basic.card_sets.towers);
        return visit;
    }

    // an empty message of that type: code 0, its lists, maps and strings empty rather than missing
    private static SprotoTypeBase Empty(Type type)
    {
        SprotoTypeBase message = (SprotoTypeBase)Activator.CreateInstance(type);
        foreach (PropertyInfo field in type.GetProperties())
        {
            Type kind = field.PropertyType;
            if (!field.CanWrite) continue;
            if ((field.Name == "code" || field.Name == "errcode") && kind == typeof(long)) field.SetValue(message, 0L);
            else if (kind == typeof(string)) field.SetValue(message, "");
            else if (kind.IsGenericType && (kind.GetGenericTypeDefinition() == typeof(List<>)
                || kind.GetGenericTypeDefinition() == typeof(Dictionary<,>))) field.SetValue(message, Activator.CreateInstance(kind));
        }
        return message;
    }

    private static long Now
    {
        get { return DateTimeOffset.UtcNow.ToUnixTimeSeconds(); }
    }

    private Create.response Create()
    {
        Create.response response = new Create.response();
        response.uid = Interlocked.Increment(ref m_next_uid);
        response.token = Guid.NewGuid().ToString("N");
        response.result = 0;
        lock (m_accounts) m_accounts[response.uid] = response.token;
        return response;
    }

    // a device account (account_type 0) made here; nothing else signs in
    private Login.response Login(Login.request request)
    {
        long uid;
        string token;
        Login.response response = new Login.response();
        bool known;
        lock (m_accounts)
        {
            known = request.account_type == 0 && long.TryParse(request.account_id, out uid)
                && m_accounts.TryGetValue(uid, out token) && token == request.token;
        }
        response.errcode = known ? 0 : 1;
        response.timestamp = Now;
        response.account_type = request.account_type;
        if (known) response.uid = long.Parse(request.account_id);
        return response;
    }

    // a new player: empty lists and maps, level 1, the first hero of the Hero table and the beginner's towers (the
    // Guide table's battle config: towers 101 and 201, their techs at level 1) in the card set; a player it holds
    // keeps its name
    private LoadPlayer.response LoadPlayerResponse(LoadPlayer.request request)
    {
        player.Basic basic = new player.Basic();
        basic.name = "";
        basic.level = 1;
        basic.items = new Dictionary<long, player.Item>();
        basic.check_points = new Dictionary<long, player.CheckPoint>();
        basic.pokedex = new Dictionary<long, player.PokedexInfo>();
        basic.techs = new Dictionary<long, player.Tech>();
        foreach (long type in new long[] { 10100, 20100 })
        {
            player.Tech tech = new player.Tech();
            tech.tech_type = type;
            tech.tech_level = 1;
            basic.techs[type] = tech;
        }
        player.Hero hero = new player.Hero();
        hero.hero_id = 1;
        hero.level = 1;
        hero.star = 1;
        basic.heroes = new Dictionary<long, player.Hero>();
        basic.heroes[hero.hero_id] = hero;
        basic.card_sets = new player.CardSet();
        basic.card_sets.number = 1;
        basic.card_sets.hero = hero.hero_id;
        basic.card_sets.towers = new List<long> { 101, 201 };
        lock (m_players)
        {
            if (m_players.ContainsKey(request.uid)) basic.name = m_players[request.uid].name;
            m_players[request.uid] = basic;
        }

        player.Personal personal = new player.Personal();
        personal.pvp_chest_groove = new List<player.PvpChestGroove>();
        personal.purchased_records = new Dictionary<long, player.PurchasedRecord>();

        LoadPlayer.response response = new LoadPlayer.response();
        response.player = new player.Player();
        response.player.uid = request.uid;
        response.player.basic = basic;
        response.player.personal = personal;
        response.player.create_ts = Now;
        return response;
    }
}
