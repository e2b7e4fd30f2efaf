/*
 * Tests how Service parks async requests in the static CacheList. BeginAsyn adds an unfinished
 * IAsyncResult to the list. Add then completes every parked request, runs its callback and empties
 * the list, after which EndAsyn returns "Asyn". Each test clears CacheList first, because earlier
 * tests may have left entries in it.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Services;
using Xunit;

// CacheList is static and the stand-in's database is shared: no test runs beside another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    public class ServiceTests
    {
        [Fact]
        public void BeginAsynParksRequestsThatAddCompletesAndClears()
        {
            var service = new Services.Service();
            var seen = new List<bool>();
            CacheList.list.Clear();
            IAsyncResult first = service.BeginAsyn(r => seen.Add(r.IsCompleted), "state");
            IAsyncResult second = service.BeginAsyn(null, null);

            Assert.Equal(2, CacheList.list.Count);
            Assert.False(first.IsCompleted);
            Assert.Equal("state", first.AsyncState);

            Assert.Equal("Add", service.Add());
            // The callback ran once, and the result it was given already reported IsCompleted as
            // true.
            Assert.Equal(new[] { true }, seen);
            Assert.True(second.IsCompleted);
            Assert.Empty(CacheList.list);
            Assert.Equal("Asyn", service.EndAsyn(first));
        }

        [Fact]
        public void RequestParkedWhileAddCompletesWaitsForTheNextAdd()
        {
            var service = new Services.Service();
            CacheList.list.Clear();
            var late = new Thread(() => service.BeginAsyn(null, "late"));
            // This callback runs inside Add. It starts another BeginAsyn on a second thread and
            // waits up to half a second for it. The test expects that late request to remain
            // parked after Add, as the only entry in the list.
            service.BeginAsyn(r => { late.Start(); late.Join(500); }, null);

            Assert.Equal("Add", service.Add());
            late.Join();
            Assert.Equal("late", Assert.Single(CacheList.list).AsyncState);
        }

        [Fact]
        public void InitAnswersEmpty()
        {
            Assert.Equal("", new Services.Service().Init());
        }
    }
}
