// Stand-in for Microsoft SQL Server. The project's data code (System.Data.SqlClient: stored procedures, inline
// T-SQL, SqlDataAdapter/SqlCommandBuilder) needs a SQL Server, which cannot be had on these machines and which no
// package serves. This console program speaks enough TDS (7.4) for Mono's managed SqlClient, keeps each database
// in one SQLite file (Microsoft.Data.Sqlite) and runs the project's T-SQL by translating statements to SQLite and
// interpreting the control flow of batches and stored procedures itself (see TSql.cs).
//
//   dotnet SqlServer.dll PORT DATAFOLDER [NAME=SCRIPT ...]
//
// Listens on 127.0.0.1:PORT. A database NAME lives in DATAFOLDER/NAME.db; when that file is missing and NAME=SCRIPT
// was given, it is created at start-up by running SCRIPT: a .sql file, or a folder whose *.sql files run in
// ordinal name order (T-SQL batches separated by GO lines). "master" always exists (empty). Any user and
// password are accepted; the login's database (or USE) selects the file.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace SqlServerStandIn
{
    static class Program
    {
        public static string DataDir;
        public static readonly Dictionary<string, string> Scripts = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        static int Main(string[] args)
        {
            if (args.Length < 2)
            {
                Console.Error.WriteLine("usage: SqlServer PORT DATAFOLDER [DBNAME=script.sql|folder ...]");
                return 2;
            }
            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
            int port = int.Parse(args[0]);
            DataDir = Path.GetFullPath(args[1]);
            Directory.CreateDirectory(DataDir);
            for (int i = 2; i < args.Length; i++)
            {
                int eq = args[i].IndexOf('=');
                if (eq <= 0) { Console.Error.WriteLine("bad argument " + args[i]); return 2; }
                Scripts[args[i].Substring(0, eq)] = Path.GetFullPath(args[i].Substring(eq + 1));
            }
            try
            {
                foreach (string name in Scripts.Keys) Store.Ensure(name);
            }
            catch (Exception e)
            {
                Console.Error.WriteLine(e.Message);
                return 1;
            }
            // Binds to the loopback address only, so unlike a SQL Server instance it cannot be
            // reached from other machines.
            var listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            Console.WriteLine("SQL Server stand-in listening on 127.0.0.1:" + port + ", data in " + DataDir);
            while (true)
            {
                TcpClient client = listener.AcceptTcpClient();
                var t = new Thread(() => new Session(client).Run());
                t.IsBackground = true;
                t.Start();
            }
        }
    }

    /// <summary>One client connection: TDS packets in, token streams out.</summary>
    class Session : ISink
    {
        readonly TcpClient client;
        readonly Stream net;
        int packetSize = 4096;
        byte packetId;
        TdsOut o = new TdsOut();
        Interp interp;
        string loginDb;
        bool inRpc;
        static readonly bool Trace = Environment.GetEnvironmentVariable("SQLSERVER_TRACE") == "1";

        public Session(TcpClient c) { client = c; net = c.GetStream(); }

        public void Run()
        {
            try
            {
                while (true)
                {
                    int status;
                    byte type;
                    byte[] msg = ReadMessage(out type, out status);
                    if (msg == null) break;
                    o = new TdsOut();
                    if ((status & 0x08) != 0 && interp != null) Reset();
                    switch (type)
                    {
                        case 0x12: PreLogin(); break;
                        case 0x10: Login(msg); break;
                        case 0x01: Batch(msg); break;
                        case 0x03: Rpc(msg); break;
                        // An attention gets an immediate DONE with the attention flag. Each
                        // request is answered in full before the next packet is read, so nothing
                        // is left running to cancel, unlike SQL Server, which stops the executing
                        // batch.
                        case 0x06: o.Done(0xFD, 0x20, 0, 0); break;
                        case 0x0E: Transaction(msg); break;
                        default: throw new IOException("unsupported packet type " + type);
                    }
                    Send();
                }
            }
            catch (Exception e) when (e is IOException || e is SocketException || e is ObjectDisposedException) { }
            catch (Exception e) { Console.Error.WriteLine(e); }
            finally
            {
                interp?.Dispose();
                client.Close();
            }
        }

        byte[] ReadMessage(out byte type, out int status)
        {
            var body = new MemoryStream();
            type = 0; status = 0;
            byte[] h = new byte[8];
            while (true)
            {
                if (!ReadFull(h, 8)) return null;
                type = h[0];
                status |= h[1];
                int len = (h[2] << 8) | h[3];
                byte[] p = new byte[len - 8];
                if (!ReadFull(p, p.Length)) return null;
                body.Write(p, 0, p.Length);
                if ((h[1] & 1) != 0) return body.ToArray();
            }
        }

        bool ReadFull(byte[] b, int n)
        {
            int got = 0;
            while (got < n)
            {
                int r = net.Read(b, got, n - got);
                if (r <= 0) return false;
                got += r;
            }
            return true;
        }

        void Send()
        {
            byte[] data = o.ToArray();
            int max = packetSize - 8, pos = 0;
            do
            {
                int n = Math.Min(max, data.Length - pos);
                byte[] p = new byte[n + 8];
                p[0] = 4;
                p[1] = (byte)(pos + n >= data.Length ? 1 : 0);
                p[2] = (byte)((n + 8) >> 8); p[3] = (byte)(n + 8);
                // Every packet header carries SPID 51 whatever the session, while SQL Server puts
                // each session's own id here.
                p[4] = 0; p[5] = 51;
                p[6] = ++packetId;
                Buffer.BlockCopy(data, pos, p, 8, n);
                net.Write(p, 0, p.Length);
                pos += n;
            } while (pos < data.Length);
            net.Flush();
        }

        void PreLogin()
        {
            // options: VERSION, ENCRYPTION (2 = not supported), INSTOPT, THREADID, MARS; then the data
            byte[][] data = { new byte[] { 15, 0, 0x07, 0xD0, 0, 0 }, new byte[] { 2 }, new byte[] { 0 }, new byte[0], new byte[] { 0 } };
            int off = data.Length * 5 + 1;
            for (int i = 0; i < data.Length; i++)
            {
                o.Byte((byte)i); o.Byte((byte)(off >> 8)); o.Byte((byte)off); o.Byte(0); o.Byte((byte)data[i].Length);
                off += data[i].Length;
            }
            o.Byte(0xFF);
            foreach (byte[] d in data) o.Bytes(d);
        }

        /// <summary>
        /// User name and password are never read, so any login succeeds; SQL Server checks them and
        /// refuses a bad one with error 18456.
        /// </summary>
        void Login(byte[] m)
        {
            int size = BitConverter.ToInt32(m, 8);
            if (size >= 512 && size <= 32767) packetSize = size;
            string Field(int at) => Encoding.Unicode.GetString(m, BitConverter.ToUInt16(m, at), BitConverter.ToUInt16(m, at + 2) * 2);
            string db = Field(68);
            if (db == "") db = "master";
            try
            {
                interp = new Interp(this);
                interp.Use(db);
                loginDb = interp.Db;
            }
            catch (SqlError e)
            {
                o.Error(e.Number, e.Class, e.Message, "");
                o.Done(0xFD, 2, 0, 0);
                return;
            }
            o.EnvChange(1, interp.Db, "master");
            o.EnvCollation();
            o.EnvChange(2, "us_english", "");
            o.EnvChange(4, packetSize.ToString(), packetSize.ToString());
            var ack = new TdsOut();
            // The TDS and server versions acknowledged here are fixed whatever the client asked
            // for, as are the language and collation sent above.
            ack.Byte(1); ack.Bytes(new byte[] { 0x74, 0, 0, 4 }); ack.BVarChar("Microsoft SQL Server"); ack.Bytes(new byte[] { 15, 0, 0x07, 0xD0 });
            o.Byte(0xAD); o.UShort((ushort)ack.Length); o.Bytes(ack.ToArray());
            o.Done(0xFD, 0, 0, 0);
        }

        void Reset()
        {
            interp.ResetState();
            if (!string.Equals(interp.Db, loginDb, StringComparison.OrdinalIgnoreCase))
            {
                string old = interp.Db;
                interp.Use(loginDb);
                o.EnvChange(1, interp.Db, old);
            }
        }

        public void DbChanged(string from, string to) { o.EnvChange(1, to, from); }

        static int SkipAllHeaders(byte[] m)
        {
            if (m.Length >= 4)
            {
                int total = BitConverter.ToInt32(m, 0);
                if (total >= 4 && total <= m.Length && m.Length >= 22) return total;
            }
            return 0;
        }

        long tranId;

        /// <summary>Transaction manager requests (SqlConnection.BeginTransaction, SqlTransaction.Commit/Rollback).</summary>
        void Transaction(byte[] m)
        {
            int at = SkipAllHeaders(m);
            ushort type = BitConverter.ToUInt16(m, at);
            try
            {
                // Only begin, commit and rollback act. Any other transaction-manager request, such
                // as a savepoint, gets a plain DONE, and the isolation level and name sent with a
                // begin are not read.
                switch (type)
                {
                    case 5: Guard(interp.BeginTran); o.EnvTran(8, ++tranId); break;
                    case 7: Guard(interp.Commit); o.EnvTran(9, tranId); break;
                    case 8: Guard(interp.Rollback); o.EnvTran(10, tranId); break;
                }
                o.Done(0xFD, 0, 0, 0);
            }
            catch (SqlError e)
            {
                o.Error(e.Number, e.Class, e.Message, "");
                o.Done(0xFD, 2, 0, 0);
            }
        }

        void Batch(byte[] m)
        {
            int start = SkipAllHeaders(m);
            string text = Encoding.Unicode.GetString(m, start, m.Length - start);
            if (Trace) Console.WriteLine("batch: " + text);
            inRpc = false;
            try
            {
                Guard(() => interp.RunBatch(text));
                o.Done(0xFD, 0, 0, 0);
            }
            catch (SqlError e)
            {
                o.Error(e.Number, e.Class, e.Message, e.Proc ?? "");
                o.Done(0xFD, 2, 0, 0);
            }
        }

        void Rpc(byte[] m)
        {
            var r = new TdsIn(m, SkipAllHeaders(m));
            inRpc = true;
            while (r.More)
            {
                string proc;
                ushort nameLen = r.UShort();
                if (nameLen == 0xFFFF)
                {
                    ushort id = r.UShort();
                    proc = id == 10 ? "sp_executesql" : id == 12 ? "sp_prepexec" : "procid" + id;
                }
                else proc = r.Chars(nameLen);
                // The RPC option flags, such as with-recompile, are skipped and have no effect.
                r.UShort();
                var args = new List<Arg>();
                while (r.More && r.Peek() != 0xFF && r.Peek() != 0x80)
                {
                    var a = new Arg();
                    a.Name = r.Chars(r.Byte());
                    a.Output = (r.Byte() & 1) != 0;
                    a.Type = r.TypeInfo();
                    a.Value = r.Value(a.Type);
                    args.Add(a);
                }
                if (r.More) r.Byte();
                if (Trace) Console.WriteLine("rpc: " + proc + " " + string.Join(", ", args.ConvertAll(a => a.Name + (a.Output ? " out" : "") + "=" + a.Value)));
                try
                {
                    int ret = 0;
                    Guard(() => ret = interp.Call(proc, args));
                    o.ReturnStatus(ret);
                    for (int i = 0; i < args.Count; i++)
                        if (args[i].Output) o.ReturnValue(i, args[i]);
                    o.Done(0xFE, r.More ? (ushort)1 : (ushort)0, 0xE0, 0);
                }
                catch (SqlError e)
                {
                    o.Error(e.Number, e.Class, e.Message, e.Proc ?? "");
                    o.ReturnStatus(e.Number == 201 || e.Number == 2812 || e.Number == 8144 ? 0 : -6);
                    o.Done(0xFE, (ushort)(2 | (r.More ? 1 : 0)), 0xE0, 0);
                }
            }
        }

        /// <summary>Any failure of a request reaches the client as an error, not as a dropped connection.</summary>
        static void Guard(Action a)
        {
            try { a(); }
            catch (SqlError) { throw; }
            catch (Exception e) when (!(e is IOException))
            {
                if (Trace) Console.WriteLine(e);
                // Errors not raised as SqlError all reach the client as number 50000, class 16,
                // rather than the specific number SQL Server would give.
                throw new SqlError(50000, e.Message);
            }
        }

        // ISink: what statements produce
        public void Result(List<Col> cols, List<object[]> rows, bool browse)
        {
            if (Trace) Console.WriteLine("result: " + cols.Count + " cols, browse " + browse);
            var r = new TdsOut();
            r.ColMetaData(cols);
            if (browse) r.BrowseInfo(cols);
            if (rows != null) foreach (object[] row in rows) r.Row(cols, row);
            o.Bytes(r.ToArray());
        }

        public void Done(bool inProc, ushort curCmd, long count, bool countValid)
        {
            o.Done(inProc || inRpc ? (byte)0xFF : (byte)0xFD, (ushort)(countValid ? 0x11 : 0x01), curCmd, count);
        }
    }
}
