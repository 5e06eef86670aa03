// Stand-in for Photon's client library types (ExitGames.Client.Photon): the property Hashtable and
// Protocol.Serialize/Deserialize, a binary serializer of the values the game passes.
// The game-server stand-in (stubs/PhotonServer) compiles this file too, under its own namespace.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

#if PHOTON_SERVER
namespace PhotonServer.Wire
#else
namespace ExitGames.Client.Photon
#endif
{
	/// <summary>Photon's Hashtable: a Dictionary whose indexer gives null for a missing key.</summary>
	public class Hashtable : Dictionary<object, object>
	{
		public Hashtable() { }
		public Hashtable(int x) : base(x) { }

		public new object this[object key]
		{
			get { object v; TryGetValue(key, out v); return v; }
			set { base[key] = value; }
		}

		public object Clone()
		{
			Hashtable h = new Hashtable();
			foreach (KeyValuePair<object, object> p in this) h[p.Key] = p.Value;
			return h;
		}

		public override string ToString()
		{
			List<string> parts = new List<string>();
			foreach (KeyValuePair<object, object> p in this) parts.Add(p.Key + "=" + p.Value);
			return "{" + string.Join(", ", parts.ToArray()) + "}";
		}
	}

	/// <summary>Binary serialization: one type code byte, then the value (big-endian numbers).</summary>
	public static class Protocol
	{
		class Custom { public Type type; public byte code; public Func<object, byte[]> serialize; public Func<byte[], object> deserialize; }
		static readonly Dictionary<Type, Custom> byType = new Dictionary<Type, Custom>();
		static readonly Dictionary<byte, Custom> byCode = new Dictionary<byte, Custom>();

		/// <summary>A custom type this side does not know: kept as its bytes and written back as it came.</summary>
		public class RawCustom { public byte code; public byte[] data; }

		public static void RegisterType(Type type, byte code, Func<object, byte[]> serialize, Func<byte[], object> deserialize)
		{
			Custom c = new Custom { type = type, code = code, serialize = serialize, deserialize = deserialize };
			byType[type] = c;
			byCode[code] = c;
		}

		public static byte[] Serialize(object obj)
		{
			MemoryStream ms = new MemoryStream();
			Write(new BinaryWriter(ms), obj);
			return ms.ToArray();
		}

		public static object Deserialize(byte[] data)
		{
			return Read(new BinaryReader(new MemoryStream(data)));
		}

		static char Code(Type t)
		{
			if (t.IsEnum) t = Enum.GetUnderlyingType(t);
			if (t == typeof(bool)) return 'o';
			if (t == typeof(byte)) return 'b';
			if (t == typeof(short)) return 'k';
			if (t == typeof(int)) return 'i';
			if (t == typeof(long)) return 'l';
			if (t == typeof(float)) return 'f';
			if (t == typeof(double)) return 'd';
			if (t == typeof(string)) return 's';
			if (t == typeof(byte[])) return 'x';
			if (t == typeof(Hashtable)) return 'h';
			if (t == typeof(object[])) return 'z';
			if (t == typeof(RawCustom) || byType.ContainsKey(t)) return 'c';
			if (t.IsArray) return 'y';
			throw new ArgumentException("Photon serialization does not support type " + t);
		}

		static Type TypeOf(char code, BinaryReader r)
		{
			switch (code)
			{
				case 'o': return typeof(bool);
				case 'b': return typeof(byte);
				case 'k': return typeof(short);
				case 'i': return typeof(int);
				case 'l': return typeof(long);
				case 'f': return typeof(float);
				case 'd': return typeof(double);
				case 's': return typeof(string);
				case 'x': return typeof(byte[]);
				case 'h': return typeof(Hashtable);
				case 'z': return typeof(object[]);
				case 'c': return byCode[r.ReadByte()].type;
			}
			throw new InvalidDataException("Unknown array element type " + code);
		}

		static void Write(BinaryWriter w, object o)
		{
			if (o == null) { w.Write((byte)'n'); return; }
			char c = Code(o.GetType());
			w.Write((byte)c);
			WriteBody(w, c, o);
		}

		static void WriteBody(BinaryWriter w, char c, object o)
		{
			if (o is Enum) o = Convert.ChangeType(o, Enum.GetUnderlyingType(o.GetType()));
			switch (c)
			{
				case 'o': w.Write((bool)o); break;
				case 'b': w.Write((byte)o); break;
				case 'k': WriteBE(w, BitConverter.GetBytes((short)o)); break;
				case 'i': WriteBE(w, BitConverter.GetBytes((int)o)); break;
				case 'l': WriteBE(w, BitConverter.GetBytes((long)o)); break;
				case 'f': WriteBE(w, BitConverter.GetBytes((float)o)); break;
				case 'd': WriteBE(w, BitConverter.GetBytes((double)o)); break;
				case 's': WriteBytes(w, Encoding.UTF8.GetBytes((string)o)); break;
				case 'x': WriteBytes(w, (byte[])o); break;
				case 'h':
					Hashtable h = (Hashtable)o;
					WriteBE(w, BitConverter.GetBytes(h.Count));
					foreach (KeyValuePair<object, object> p in h) { Write(w, p.Key); Write(w, p.Value); }
					break;
				case 'z':
					object[] a = (object[])o;
					WriteBE(w, BitConverter.GetBytes(a.Length));
					foreach (object e in a) Write(w, e);
					break;
				case 'c':
					RawCustom raw = o as RawCustom;
					if (raw != null) { w.Write(raw.code); WriteBytes(w, raw.data); break; }
					Custom cu = byType[o.GetType()];
					w.Write(cu.code);
					WriteBytes(w, cu.serialize(o));
					break;
				case 'y':
					Array arr = (Array)o;
					Type et = o.GetType().GetElementType();
					char ec = Code(et);
					w.Write((byte)ec);
					if (ec == 'c') w.Write(byType[et].code);
					WriteBE(w, BitConverter.GetBytes(arr.Length));
					foreach (object e in arr)
					{
						if (ec == 'c') WriteBytes(w, byType[et].serialize(e));
						else WriteBody(w, ec, e);
					}
					break;
			}
		}

		static object Read(BinaryReader r)
		{
			char c = (char)r.ReadByte();
			if (c == 'n') return null;
			if (c == 'c')
			{
				byte code = r.ReadByte();
				byte[] data = ReadBytes(r);
				Custom cu;
				if (byCode.TryGetValue(code, out cu)) return cu.deserialize(data);
				return new RawCustom { code = code, data = data };
			}
			if (c == 'y')
			{
				char ec = (char)r.ReadByte();
				Custom cu = null;
				if (ec == 'c') cu = byCode[r.ReadByte()];
				Type et = cu != null ? cu.type : TypeOf(ec, r);
				int n = ReadInt(r);
				Array arr = Array.CreateInstance(et, n);
				for (int i = 0; i < n; i++) arr.SetValue(cu != null ? cu.deserialize(ReadBytes(r)) : ReadBody(r, ec), i);
				return arr;
			}
			return ReadBody(r, c);
		}

		static object ReadBody(BinaryReader r, char c)
		{
			switch (c)
			{
				case 'o': return r.ReadBoolean();
				case 'b': return r.ReadByte();
				case 'k': return BitConverter.ToInt16(ReadBE(r, 2), 0);
				case 'i': return ReadInt(r);
				case 'l': return BitConverter.ToInt64(ReadBE(r, 8), 0);
				case 'f': return BitConverter.ToSingle(ReadBE(r, 4), 0);
				case 'd': return BitConverter.ToDouble(ReadBE(r, 8), 0);
				case 's': return Encoding.UTF8.GetString(ReadBytes(r));
				case 'x': return ReadBytes(r);
				case 'h':
					Hashtable h = new Hashtable();
					int n = ReadInt(r);
					for (int i = 0; i < n; i++) { object k = Read(r); h[k] = Read(r); }
					return h;
				case 'z':
					object[] a = new object[ReadInt(r)];
					for (int i = 0; i < a.Length; i++) a[i] = Read(r);
					return a;
			}
			throw new InvalidDataException("Unknown Photon type code " + c);
		}

		static void WriteBE(BinaryWriter w, byte[] b)
		{
			if (BitConverter.IsLittleEndian) Array.Reverse(b);
			w.Write(b);
		}

		static byte[] ReadBE(BinaryReader r, int n)
		{
			byte[] b = r.ReadBytes(n);
			if (b.Length < n) throw new EndOfStreamException();
			if (BitConverter.IsLittleEndian) Array.Reverse(b);
			return b;
		}

		static int ReadInt(BinaryReader r) { return BitConverter.ToInt32(ReadBE(r, 4), 0); }

		static void WriteBytes(BinaryWriter w, byte[] b) { WriteBE(w, BitConverter.GetBytes(b.Length)); w.Write(b); }

		static byte[] ReadBytes(BinaryReader r)
		{
			int n = ReadInt(r);
			byte[] b = r.ReadBytes(n);
			if (b.Length < n) throw new EndOfStreamException();
			return b;
		}

		/// <summary>One message on the wire: a 4-byte big-endian length, then the serialized object[].</summary>
		public static void WriteFrame(Stream s, object[] message)
		{
			byte[] body = Serialize(message);
			byte[] len = BitConverter.GetBytes(body.Length);
			if (BitConverter.IsLittleEndian) Array.Reverse(len);
			byte[] frame = new byte[4 + body.Length];
			len.CopyTo(frame, 0);
			body.CopyTo(frame, 4);
			lock (s) { s.Write(frame, 0, frame.Length); s.Flush(); }
		}

		/// <summary>Reads one frame; null when the stream has ended.</summary>
		public static object[] ReadFrame(Stream s)
		{
			byte[] len = ReadFully(s, 4);
			if (len == null) return null;
			if (BitConverter.IsLittleEndian) Array.Reverse(len);
			byte[] body = ReadFully(s, BitConverter.ToInt32(len, 0));
			return body == null ? null : (object[])Deserialize(body);
		}

		static byte[] ReadFully(Stream s, int n)
		{
			byte[] b = new byte[n];
			int got = 0;
			while (got < n)
			{
				int k = s.Read(b, got, n - got);
				if (k <= 0) return null;
				got += k;
			}
			return b;
		}
	}
}
