// Stand-in for UniTask (Cysharp.Threading.Tasks): awaits that resume inside the engine's frame loop.
using System;
using System.Runtime.CompilerServices;
using UnityEngine;

namespace Cysharp.Threading.Tasks
{
    public enum PlayerLoopTiming
    {
        Update
    }

    public struct UniTask
    {
        private readonly Func<bool> ready;

        private UniTask(Func<bool> ready)
        {
            this.ready = ready;
        }

        public static UniTask Yield()
        {
            int _frame = Time.frameCount;
            return new UniTask(() => Time.frameCount > _frame);
        }

        /// <summary>
        /// Counts game time.
        /// </summary>
        public static UniTask Delay(int millisecondsDelay, bool ignoreTimeScale = false, PlayerLoopTiming delayTiming = PlayerLoopTiming.Update)
        {
            // ignoreTimeScale and delayTiming are ignored here, unlike UniTask, which counts
            // unscaled time when ignoreTimeScale is true. Game time advances 1/60 s a frame, so
            // Delay(500) resumes about 30 frames after the call.
            float _at = Time.time + millisecondsDelay / 1000f;
            return new UniTask(() => Time.time >= _at);
        }

        public static UniTask WaitUntil(Func<bool> predicate) => new UniTask(predicate);

        public Awaiter GetAwaiter() => new Awaiter(ready);

        public struct Awaiter : INotifyCompletion
        {
            private readonly Func<bool> ready;

            public Awaiter(Func<bool> ready)
            {
                this.ready = ready;
            }

            public bool IsCompleted => false;

            public void GetResult() { }

            public void OnCompleted(Action continuation) => Engine.When(ready, continuation);
        }
    }

    [AsyncMethodBuilder(typeof(AsyncUniTaskVoidMethodBuilder))]
    public struct UniTaskVoid { }

    /// <summary>
    /// Runs as an async void method does: an exception goes to the loop, which logs it.
    /// </summary>
    public struct AsyncUniTaskVoidMethodBuilder
    {
        private AsyncVoidMethodBuilder builder;

        public static AsyncUniTaskVoidMethodBuilder Create() => new AsyncUniTaskVoidMethodBuilder { builder = AsyncVoidMethodBuilder.Create() };

        public UniTaskVoid Task => default;

        public void Start<TStateMachine>(ref TStateMachine stateMachine) where TStateMachine : IAsyncStateMachine => builder.Start(ref stateMachine);

        public void SetStateMachine(IAsyncStateMachine stateMachine) => builder.SetStateMachine(stateMachine);

        public void SetResult() => builder.SetResult();

        public void SetException(Exception exception) => builder.SetException(exception);

        public void AwaitOnCompleted<TAwaiter, TStateMachine>(ref TAwaiter awaiter, ref TStateMachine stateMachine)
            where TAwaiter : INotifyCompletion where TStateMachine : IAsyncStateMachine => builder.AwaitOnCompleted(ref awaiter, ref stateMachine);

        public void AwaitUnsafeOnCompleted<TAwaiter, TStateMachine>(ref TAwaiter awaiter, ref TStateMachine stateMachine)
            where TAwaiter : ICriticalNotifyCompletion where TStateMachine : IAsyncStateMachine => builder.AwaitUnsafeOnCompleted(ref awaiter, ref stateMachine);
    }
}
