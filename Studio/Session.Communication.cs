/*
 * Adds the controller-link commands to the console session. StartCommunication builds the link
 * service with a tracer that writes to the session output, and it reports link errors and
 * running-state changes. It then registers commands for finding ports, testing, connecting,
 * reading, writing, polling, cancelling, waiting, pacing and tracing. Every command blocks on the
 * link's task until that task finishes, and the small helpers below parse the arguments, throwing
 * on bad input.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Pclink2Communication.Domain;
using Pclink2Communication.Infrastracture;
using Pclink2Communication.Interface;

namespace Studio
{
    /// <summary>
    /// 008: the link to the controller over its serial port.
    /// </summary>
    public partial class Session
    {
        private Pclink2CommunicationService link;
        private CommunicationTracer tracer;

        partial void StartCommunication()
        {
            // The tracer is kept so link-trace can switch it later. It starts on, so every
            // exchange is printed until it is turned off.
            link = new Pclink2CommunicationService(tracer = new CommunicationTracer(Out));
            link.OnError += e => Out.WriteLine($"link error: {Describe(e)}");
            link.IsRunningChanged += () =>
            {
                // Running-state changes are also passed to the viewer channel, so the graphic
                // field must be set before the link starts running.
                graphic.ChangeOnlineStatus(link.IsRunning);
                Out.WriteLine($"link running: {link.IsRunning}");
            };

            Add("link-ports", "", args =>
            {
                var ports = link.GetElnonoPort();
                if (ports.Length == 0) Out.WriteLine("no controller ports");
                foreach (var port in ports) Out.WriteLine($"{port.Item1} {port.Item2}");
            });
            Add("link-test", "<port>", args =>
            {
                var port = new VirtualComPort(args[0], args[0]);
                var isController = link.TestLogin(port).Result;
                // The probe port is disposed right after the login test, and the link's own target
                // is left unchanged.
                port.Dispose();
                Out.WriteLine($"{args[0]}: {(isController ? "a controller" : "no controller")}");
            });
            Add("link-connect", "<port>", args =>
            {
                // Any current session is stopped before the target changes. The callback given to
                // StartCommunicationAsync prints when the link later ends.
                link.StopCommunication().Wait();
                link.ChangeTarget(new VirtualComPort(args[0], args[0]));
                var started = link.StartCommunicationAsync(end => Out.WriteLine($"link ended: {Describe(end)}")).Result;
                Out.WriteLine($"connect {args[0]}: {Describe(started)}");
            });
            Add("link-disconnect", "", args =>
            {
                link.StopCommunication().Wait();
                Out.WriteLine("disconnected");
            });
            Add("link-read", "<nv|vol> <bank> <address>...", args =>
            {
                // Example: link-read vol 3 10 11 reads addresses 10 and 11 of bank 3 with IsNv
                // false. The progress callback prints each packet as done/all.
                var result = link.SendReadObjectOneShotAsync(IsNv(args), Addresses(args), (all, done) => Out.WriteLine($"packet {done}/{all}")).Result;
                Out.WriteLine($"read: {Describe(result.AckNack)} {Objects(result.ResponseValues.ToArray())}");
            });
            Add("link-write", "<nv|vol> <bank> <address>=<value>...", args =>
            {
                // Example: nv 2 5=100 6=-1 writes 100 to address 5 and -1 to address 6, both in
                // bank 2. A pair without '=' throws IndexOutOfRangeException.
                var objects = args.Skip(2).Select(a => a.Split('=')).Select(a => new Pclink2Object(byte.Parse(args[1]), short.Parse(a[0]), int.Parse(a[1]))).ToArray();
                var result = link.SendWriteObjectOneShotAsync(IsNv(args), objects, (all, done) => Out.WriteLine($"packet {done}/{all}")).Result;
                Out.WriteLine($"write: {Describe(result.AckNack)} acks {Objects(result.ResponseValues.ToArray())}");
            });
            Add("link-poll", "<nv|vol> <bank> <address>...", args =>
            {
                var key = link.SendReadObject(true, IsNv(args), Addresses(args),
                    objects => Out.WriteLine($"poll: {Objects(objects)}"), null,
                    error => Out.WriteLine($"poll error: {Describe(error)}"));
                // The key printed here is what link-cancel takes to stop this poll.
                Out.WriteLine($"polling {key}");
            });
            Add("link-cancel", "<poll key>", args =>
            {
                link.CancelCommand(Guid.Parse(args[0]));
                Out.WriteLine($"cancelled {args[0]}");
            });
            Add("link-wait", "<nv|vol> <bank> <address> <value> <times in a row> [polls before giving up]", args =>
            {
                // When the give-up count is left out, -1 is passed in its place.
                var wait = link.ObserveStateChange(IsNv(args), byte.Parse(args[1]), short.Parse(args[2]), int.Parse(args[3]), int.Parse(args[4]), args.Length > 5 ? int.Parse(args[5]) : -1);
                // ContinueWith turns a cancelled wait into the word cancelled instead of letting
                // Result throw; the outer Result blocks until the wait ends either way.
                Out.WriteLine($"wait: {wait.ContinueWith(t => t.IsCanceled ? "cancelled" : Describe(t.Result)).Result}");
            });
            Add("link-pace", "<high|safe> <on|off>", args =>
            {
                var on = IsOn(args[1]);
                if (args[0] == "high") { if (on) link.EnableHighSpeedMode(); else link.DisableHighSpeedMode(); }
                else if (args[0] == "safe") { if (on) link.EnableSafeDriveMode(); else link.DisableSafeDriveMode(); }
                else throw new FormatException($"high or safe, not {args[0]}");
                Out.WriteLine($"{args[0]} pacing {args[1]}");
            });
            Add("link-trace", "<on|off>", args =>
            {
                tracer.IsOn = IsOn(args[0]);
                Out.WriteLine($"tracing {args[0]}");
            });
        }

        /// <summary>
        /// Only the exact lower-case words on and off are accepted; anything else, such as On or 1,
        /// throws FormatException.
        /// </summary>
        private static bool IsOn(string word) => word == "on" ? true : word == "off" ? false : throw new FormatException($"on or off, not {word}");

        private static bool IsNv(string[] args) => args[0] == "nv" ? true : args[0] == "vol" ? false : throw new FormatException($"nv or vol, not {args[0]}");

        /// <summary>
        /// The bank comes from args[1] and every later argument is an address. The bank must fit a
        /// byte and each address a short, or parsing throws.
        /// </summary>
        private static Pclink2Address[] Addresses(string[] args) => args.Skip(2).Select(a => new Pclink2Address(byte.Parse(args[1]), short.Parse(a))).ToArray();

        /// <summary>
        /// Formats each object as bank:address=value, separated by spaces; an empty array gives an
        /// empty string.
        /// </summary>
        private static string Objects(Pclink2Object[] objects) => string.Join(" ", objects.Select(o => $"{o.Bank}:{o.Address}={o.Value}"));
    }

    /// <summary>
    /// Prints each exchange on the link while tracing is on: the login bytes, or the packet sent and the packet received.
    /// </summary>
    public class CommunicationTracer : ICommunicationTracer
    {
        private readonly TextWriter output;

        public CommunicationTracer(TextWriter output)
        {
            this.output = output;
        }

        public bool IsOn { get; set; } = true;

        public void NotifySendReceive(string name, SendFrameSet frame, ResponseFrameSet responseFrameSet)
        {
            if (!IsOn) return;
            // A missing response is printed as nothing, and bytes appear as hyphen-separated hex
            // pairs such as 01-A2.
            var received = responseFrameSet == null ? "nothing" : BitConverter.ToString(responseFrameSet.GetPacket().ToByteArray());
            output.WriteLine($"trace {name}: sent {BitConverter.ToString(frame.Packet.ToByteArray())} received {received}");
        }

        public void NotifySendReceiveLogin(string name, byte[] login, byte[] loginResponse)
        {
            if (!IsOn) return;
            output.WriteLine($"trace {name}: login {BitConverter.ToString(login)} received {BitConverter.ToString(loginResponse)}");
        }
    }
}
