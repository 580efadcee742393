// Part of the SQL Server stand-in (a test double, not the product): one client connection's TDS conversation.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Text;

namespace SqlServerStandIn.Tds
{
    sealed class TdsConnection
    {
        const int More = 0x1, Error = 0x2, Count = 0x10, Attn = 0x20;
        const byte Done = 0xFD, DoneProc = 0xFE, DoneInProc = 0xFF;
        static int lastSpid = 50;

        readonly Stream stream;
        readonly IEngine engine;
        readonly int spid = System.Threading.Interlocked.Increment(ref lastSpid);
        ISession session;
        int packetSize = 4096;
        byte packetId;
        long tran, lastTran; // the open transaction's descriptor, the last one given out

        public TdsConnection(Stream stream, IEngine engine) { this.stream = stream; this.engine = engine; }

        public void Run()
        {
            try
            {
                while (true)
                {
                    byte[] data = ReadMessage(out byte type, out byte status);
                    var w = new W();
                    try
                    {
                        if (session != null && (status & 0x18) != 0 && type != 6) { session.Reset(); tran = 0; } // RESETCONNECTION(SKIPTRAN)
                        switch (type)
                        {
                            case 18: PreLogin(w); break;
                            case 16: if (!Login(w, data)) { Send(w); return; } continue;
                            case 1: Batch(w, data); break;
                            case 3: Rpc(w, data); break;
                            case 14: TransactionRequest(w, data); break;
                            // An attention is read only after the previous request's reply has
                            // been sent, so nothing is cancelled here. It is only acknowledged
                            // with a DONE carrying the attention bit, whereas SQL Server stops the
                            // running request.
                            case 6: DoneToken(w, Done, Attn, 0, 0); break;
                            default: throw new NotSupportedException($"TDS packet type {type} is not supported");
                        }
                    }
                    catch (Exception e) when (!(e is IOException || e is SocketException || e is ObjectDisposedException))
                    {
                        w = new W();
                        ErrorToken(w, new ErrorResult { Message = e.Message });
                        DoneToken(w, Done, Error, 0, 0);
                    }
                    Send(w);
                }
            }
            catch (Exception e) when (e is IOException || e is SocketException || e is ObjectDisposedException) { } // client gone or server stopped
            catch (Exception e) { Console.Error.WriteLine(e); }
            finally
            {
                try { session?.Dispose(); } catch (Exception e) { Console.Error.WriteLine(e); }
                stream.Dispose();
            }
        }

        /// <summary>One request: the payloads of its packets up to the one marked end-of-message.</summary>
        byte[] ReadMessage(out byte type, out byte status)
        {
            var header = new byte[8];
            var ms = new MemoryStream();
            stream.ReadExactly(header);
            type = header[0]; status = header[1];
            while (true)
            {
                var body = new byte[(header[2] << 8 | header[3]) - 8];
                stream.ReadExactly(body);
                ms.Write(body);
                if ((header[1] & 1) != 0) return ms.ToArray();
                stream.ReadExactly(header);
            }
        }

        /// <summary>Sends a reply as tabular-result packets of the negotiated size.</summary>
        void Send(W w)
        {
            var d = w.M.GetBuffer();
            int len = w.Pos, off = 0, max = packetSize - 8;
            do
            {
                int n = Math.Min(max, len - off);
                var p = new byte[n + 8];
                p[0] = 4; p[1] = (byte)(off + n == len ? 1 : 0);
                p[2] = (byte)((n + 8) >> 8); p[3] = (byte)(n + 8);
                p[4] = (byte)(spid >> 8); p[5] = (byte)spid; p[6] = packetId++;
                Buffer.BlockCopy(d, off, p, 8, n);
                stream.Write(p);
                off += n;
            } while (off < len);
        }

        /// <summary>
        /// Encryption is announced as not supported, so clients that require encryption cannot
        /// connect, unlike SQL Server, which offers TLS during pre-login.
        /// </summary>
        static void PreLogin(W w)
        {
            // VERSION 16.0.1000, ENCRYPTION = NOT_SUP, INSTOPT ok, MARS off
            var options = new (byte id, byte[] data)[] { (0, new byte[] { 16, 0, 0x03, 0xE8, 0, 0 }), (1, new byte[] { 2 }), (2, new byte[] { 0 }), (4, new byte[] { 0 }) };
            int off = options.Length * 5 + 1;
            foreach (var (id, data) in options)
            {
                w.U8(id); w.U8(off >> 8); w.U8(off); w.U8(0); w.U8(data.Length);
                off += data.Length;
            }
            w.U8(0xFF);
            foreach (var o in options) w.Raw(o.data);
        }

        bool Login(W w, byte[] d)
        {
            // Only the packet size and the database name are read from the login record. User name
            // and password are ignored, so any credentials succeed here, unlike SQL Server, which
            // fails a bad login with error 18456.
            int size = BitConverter.ToInt32(d, 8);
            string db = Encoding.Unicode.GetString(d, BitConverter.ToUInt16(d, 68), BitConverter.ToUInt16(d, 70) * 2);
            try { session = engine.Open(db); }
            catch (Exception e)
            {
                // 18456 (login failed), which SqlClient does not retry
                ErrorToken(w, new ErrorResult { Number = 18456, Class = 14, Message = $"Login failed: cannot open database \"{db}\". {e.Message}" });
                DoneToken(w, Done, Error, 0, 0);
                return false;
            }
            EnvChange(w, 1, session.Database, "master");
            w.Token(0xE3, x => { x.U8(7); x.U8(5); x.Raw(TdsData.Collation); x.U8(0); });
            w.Token(0xAD, x => { x.U8(1); x.Raw(new byte[] { 0x74, 0, 0, 4 }); x.BStr("Microsoft SQL Server"); x.Raw(new byte[] { 16, 0, 0x03, 0xE8 }); });
            size = size >= 512 && size <= 32767 ? size : 4096;
            EnvChange(w, 4, size.ToString(), packetSize.ToString());
            DoneToken(w, Done, 0, 0, 0);
            Send(w);
            packetSize = size;
            return true;
        }

        void Batch(W w, byte[] d)
        {
            var r = new Rd(d);
            r.SkipHeaders();
            string sql = r.Str(r.Left / 2);
            Execute(w, () => session.ExecuteBatch(sql, Array.Empty<Parameter>()), null, true);
        }

        void Rpc(W w, byte[] d)
        {
            var r = new Rd(d);
            r.SkipHeaders();
            while (r.More)
            {
                int nameLength = r.U16();
                string name = nameLength == 0xFFFF ? null : r.Str(nameLength);
                int procId = name == null ? r.U16() : 0;
                r.U16(); // option flags
                var ps = new List<Parameter>();
                while (r.More && r.Peek != 0xFF) ps.Add(TdsData.ReadParam(r));
                if (r.More) r.U8(); // batch separator
                // Procedure ids other than 10 (sp_executesql), such as sp_prepare's 11, are
                // refused here, though SQL Server runs them.
                if (procId == 10 || name?.TrimEnd(']').EndsWith("sp_executesql", StringComparison.OrdinalIgnoreCase) == true)
                {
                    string sql = (string)ps[0].Value;
                    Execute(w, () => session.ExecuteBatch(sql, ps.Skip(2).ToList()), ps, !r.More);
                }
                else if (name == null) throw new NotSupportedException($"RPC procedure id {procId} is not supported");
                else Execute(w, () => session.ExecuteProcedure(name, ps), ps, !r.More);
            }
        }

        /// <summary>Runs a batch (rpcParams null) or an RPC and writes its results.</summary>
        void Execute(W w, Func<List<BatchResult>> run, List<Parameter> rpcParams, bool last)
        {
            bool wasInTran = session.InTransaction;
            string db = session.Database;
            List<BatchResult> results;
            try { results = run(); }
            catch (Exception e) { results = new List<BatchResult> { new ErrorResult { Message = e.Message } }; }

            if (session.Database != db) EnvChange(w, 1, session.Database, db);
            if (session.InTransaction && !wasInTran) TranChange(w, 8, tran = ++lastTran, 0);
            else if (!session.InTransaction && wasInTran) { TranChange(w, results.Any(x => x is ErrorResult) ? 10 : 9, 0, tran); tran = 0; }

            byte done = rpcParams == null ? Done : DoneInProc;
            int lastDone = -1;
            foreach (var x in results)
            {
                switch (x)
                {
                    case ResultSet rs:
                        TdsData.Table(w, rs);
                        lastDone = w.Pos;
                        DoneToken(w, done, More | Count, 0xC1, rs.Rows.Count); // SELECT
                        break;
                    case RowsAffected ra:
                        lastDone = w.Pos;
                        DoneToken(w, done, More | Count, 0xC3, ra.Count);
                        break;
                    case ErrorResult er:
                        ErrorToken(w, er);
                        lastDone = w.Pos;
                        DoneToken(w, done, More | Error, 0, 0);
                        break;
                    case ReturnStatus st:
                        w.U8(0x79); w.I32(st.Value);
                        break;
                    case OutputValue o:
                        var c = TdsData.Concrete(o.Type, new[] { o.Value });
                        string name = o.Name.StartsWith("@") ? o.Name : "@" + o.Name;
                        name = rpcParams?.FirstOrDefault(p => string.Equals(p.Name, name, StringComparison.OrdinalIgnoreCase))?.Name ?? name;
                        w.U8(0xAC); w.U16(0); w.BStr(name); w.U8(1); w.I32(0); w.U16(0x0009);
                        TdsData.TypeInfo(w, c);
                        TdsData.Value(w, c, o.Value);
                        break;
                }
            }
            if (rpcParams != null) DoneToken(w, DoneProc, last ? 0 : More, 0, 0);
            else if (lastDone >= 0 && lastDone + 13 == w.Pos) w.M.GetBuffer()[lastDone + 1] &= 0xFE; // the last DONE ends the reply
            else DoneToken(w, Done, 0, 0, 0);
        }

        /// <summary>SqlTransaction's begin/commit/rollback (TM_BEGIN_XACT 5, TM_COMMIT_XACT 7, TM_ROLLBACK_XACT 8).</summary>
        void TransactionRequest(W w, byte[] d)
        {
            var r = new Rd(d);
            r.SkipHeaders();
            int type = r.U16();
            // The requested isolation level and transaction name are ignored here, unlike SQL
            // Server, which applies the level. Save-point requests (type 9), which SQL Server
            // carries out, end in the NotSupportedException branch.
            if (type == 5) { r.U8(); r.BStr(); Begin(w); } // isolation level and name: not used
            else if (type == 7 || type == 8)
            {
                r.BStr();
                bool beginNew = (r.U8() & 1) != 0;
                if (type == 7) session.CommitTransaction(); else session.RollbackTransaction();
                TranChange(w, type == 7 ? 9 : 10, 0, tran);
                tran = 0;
                if (beginNew) Begin(w);
            }
            else throw new NotSupportedException($"transaction manager request {type} is not supported");
            DoneToken(w, Done, 0, 0, 0);
        }

        void Begin(W w)
        {
            session.BeginTransaction();
            TranChange(w, 8, tran = ++lastTran, 0);
        }

        static void DoneToken(W w, byte token, int status, int cmd, long count)
        {
            w.U8(token); w.U16(status); w.U16(cmd); w.I64(count);
        }

        static void ErrorToken(W w, ErrorResult e) => w.Token(0xAA, x =>
        {
            string msg = e.Message ?? "";
            if (msg.Length > 4000) msg = msg.Substring(0, 4000);
            x.I32(e.Number); x.U8(e.State); x.U8(e.Class);
            x.U16(msg.Length); x.Str(msg);
            // The server name is always SQLSTANDIN here, where SQL Server sends its own instance
            // name.
            x.BStr("SQLSTANDIN"); x.BStr(e.Procedure); x.I32(e.Line);
        });

        static void EnvChange(W w, int type, string newValue, string oldValue) =>
            w.Token(0xE3, x => { x.U8(type); x.BStr(newValue); x.BStr(oldValue); });

        static void TranChange(W w, int type, long newValue, long oldValue) => w.Token(0xE3, x =>
        {
            x.U8(type);
            foreach (long v in new[] { newValue, oldValue })
                if (v == 0) x.U8(0); else { x.U8(8); x.I64(v); }
        });
    }
}
