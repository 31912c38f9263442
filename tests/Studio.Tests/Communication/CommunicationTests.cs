/*
 * Drives a Pclink2CommunicationService against an in-process Controller, with a
 * CommunicationTracer writing into a StringWriter so the trace can be read back. xUnit makes a new
 * instance per test, so each test gets its own controller, trace and link, already targeted at
 * that controller. Tests that need the link running call Start first and StopCommunication last,
 * then check the bytes in Commands, the returned values, and that polling, waits and queued
 * requests end.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Pclink2Communication.Domain;
using Pclink2Communication.Interface;
using Xunit;

namespace Studio.Tests.Communication
{
    public class CommunicationTests
    {
        private readonly Controller controller = new Controller();
        private readonly StringWriter trace = new StringWriter();
        private readonly CommunicationTracer tracer;
        private readonly Pclink2CommunicationService link;

        public CommunicationTests()
        {
            tracer = new CommunicationTracer(trace);
            link = new Pclink2CommunicationService(tracer);
            link.ChangeTarget(controller);
        }

        private async Task Start()
        {
            Assert.True((await link.StartCommunicationAsync()).Success);
            Assert.True(link.IsRunning);
        }

        // No serial peer can be reached here: each command still runs and prints its result or the port's error.
        [Theory]
        [InlineData("link-ports", "no controller ports")]
        [InlineData("link-test COM9", "COM9: no controller")]
        [InlineData("link-connect COM9", "connect COM9: error Asm=10")]
        [InlineData("link-read nv 1 2 3", "read: ok")]
        [InlineData("link-write vol 1 2=5", "write: ok")]
        [InlineData("link-wait vol 1 2 3 1 5", "wait: cancelled")]
        public void CommandRunsWithoutAController(string command, string printed)
        {
            // A fresh StudioRun runs the one command, and only the start of its last printed line
            // is compared, so trailing detail after the expected text may differ.
            Assert.StartsWith(printed, new StudioRun().Run(command).Last());
        }

        [Fact]
        public async Task TestLoginLogsInAndOutTracedWhileTracingIsOn()
        {
            // Called on a link that was never started; the login and logout must leave exactly 06
            // and 03 in Commands, and the trace must show the login and the raw frames.
            Assert.True(await link.TestLogin(controller));
            Assert.Equal(new byte[] { 0x06, 0x03 }, controller.Commands);
            Assert.Contains("trace controller: login 06 received 86", trace.ToString());
            Assert.Contains("trace controller: sent 05-00-03-00-06 received 05-00-00-", trace.ToString());

            tracer.IsOn = false;
            trace.GetStringBuilder().Clear();
            Assert.True(await link.TestLogin(controller));
            Assert.Equal("", trace.ToString());
        }

        [Fact]
        public async Task WritesThenReadsBackAndLogsOutOnStop()
        {
            await Start();
            // Lets the running link exchange commands before the writes; the asserts below expect
            // a 0x00 byte among Commands and 0x03 as the last byte after the stop.
            await Task.Delay(100);
            var write = await link.SendWriteObjectOneShotAsync(true, new[] { new Pclink2Object(1, 2, 7), new Pclink2Object(1, 3, -9) });
            var read = await link.SendReadObjectOneShotAsync(true, new[] { new Pclink2Address(1, 3), new Pclink2Address(1, 2) }, null);
            await link.StopCommunication();

            Assert.Equal(new[] { 0, 0 }, write.ResponseValues.Select(o => o.Value));
            // Values come back in request order, not address order: (1,3) then (1,2) gives -9 then
            // 7.
            Assert.Equal(new[] { -9, 7 }, read.ResponseValues.Select(o => o.Value));
            Assert.Contains((byte)0x00, controller.Commands);
            Assert.Equal(0x03, controller.Commands.Last());
            Assert.False(link.IsRunning);
        }

        [Fact]
        public async Task PollingRepeatsUntilCancelled()
        {
            controller.Objects[(4, 10)] = 42;
            await Start();
            var polled = 0;
            var key = link.SendReadObject(true, false, new[] { new Pclink2Address(4, 10) }, objects => { if (objects.Single().Value == 42) polled++; }, null, null);
            Assert.True(SpinWait.SpinUntil(() => polled >= 2, 3000));
            // The 100 ms pause lets a poll already under way finish before the count is taken; an
            // unchanged count 600 ms later shows that cancelling ended the polling.
            link.CancelCommand(key);
            await Task.Delay(100);
            var afterCancel = polled;
            await Task.Delay(600);
            await link.StopCommunication();
            Assert.Equal(afterCancel, polled);
        }

        [Fact]
        public async Task WaitEndsOnTheValueOrAfterItsPolls()
        {
            controller.Objects[(1, 5)] = 1;
            await Start();
            // Object (1,5) already holds 1, so waiting for 1 succeeds, while waiting for 0 can
            // only run out of polls and fail; the condition that is never true must also end,
            // within the 3-second race, with failure.
            var reached = await link.ObserveStateChange(false, 1, 5, 1, 2, 10);
            var never = await link.ObserveStateChange(false, 1, 5, 0, 1, 2);
            var unmet = link.ObserveCondition(false, new[] { new Pclink2Address(1, 5) }, objects => false, 1);
            Assert.Same(unmet, await Task.WhenAny(unmet, Task.Delay(3000)));
            await link.StopCommunication();
            Assert.True(reached.Success);
            Assert.False(never.Success);
            Assert.False((await unmet).Success);
        }

        [Fact]
        public async Task FailedReadReachesItsErrorCallback()
        {
            await Start();
            controller.BreakReads = true;
            var failed = new TaskCompletionSource<AckNack>();
            link.SendReadObject(false, false, new[] { new Pclink2Address(1, 2) }, null, null, failed.SetResult);
            Assert.Same(failed.Task, await Task.WhenAny(failed.Task, Task.Delay(3000)));
            Assert.False(failed.Task.Result.Success);
        }

        [Fact]
        public async Task StopCancelsEveryQueuedRequest()
        {
            var release = new TaskCompletionSource<bool>();
            controller.Hold = release.Task;
            await Start();
            // Held from before the start, the first NOP after the login keeps the reads queued.
            Assert.True(SpinWait.SpinUntil(() => controller.Commands.Count > 1, 3000));

            // Three reads are queued while the controller is held; the stop begins before the
            // release, and WaitAll returning true within 3 seconds shows every read completed
            // instead of staying pending.
            var reads = Enumerable.Range(0, 3).Select(i => link.SendReadObjectOneShotAsync(false, new[] { new Pclink2Address(1, (short)i) }, null)).ToArray();
            var stop = link.StopCommunication();
            release.SetResult(true);
            await stop;
            Assert.True(Task.WaitAll(reads, 3000));
        }
    }
}
