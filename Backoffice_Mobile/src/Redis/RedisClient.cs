/*
 * Receives JSON-like payloads from three Redis pub/sub channels and routes each decoded object to
 * a matching OnMessage handler declared on the concrete subclass. At construction the class scans
 * its own public instance methods and compiles one delegate per handled message type into
 * _callCache. StartRedis connects, and subscribes once the connection is up, either at once or on
 * the first restore. Each channel callback decodes the payload through
 * ApplicationManager._ArkFactory and passes the results to Crack, which picks the delegate by the
 * message's exact runtime type. Every failure along the way is routed to
 * ApplicationManager.HandleException instead of being thrown to the caller.
 */
using Backoffice_Mobile.BLL.Generices;
using Backoffice_Mobile.BLL.Reflections;
using Backoffice_Mobile.BLL.Results;
using Backoffice_Mobile.BLL.Util;
using Backoffice_Mobile.Classes;
using static Backoffice_Mobile.Classes.Enums;
using StackExchange.Redis;
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;

using ParameterInfo = System.Reflection.ParameterInfo;

namespace Backoffice_Mobile.Redis
{
    /// <summary>
    /// Subclasses add handlers by declaring public void OnMessage(long, T) methods, where T is
    /// Message or a type derived from it; no registration call is needed.
    /// </summary>
    public abstract class RedisClient : IDisposable
    {
        private ConnectionMultiplexer connection;
        private ISubscriber _Subscriber;
        private bool _disposed = false;
        /// <summary>
        /// Maps a handler's second parameter type to its compiled invoker. It is written only
        /// during construction and afterwards only read, which the parallel quote dispatch depends
        /// on.
        /// </summary>
        private readonly Dictionary<Type, Action<long, Message>> _callCache = new Dictionary<Type, Action<long, Message>>();
        private readonly RedisChannel _PricesChannel = (RedisChannel)"messageQueue";
        private readonly RedisChannel _DealersChannel = (RedisChannel)"dealers_reflection";
        private readonly RedisChannel _TrxChannel = (RedisChannel)"transactions_log_reflection";
        /// <summary>
        /// Runs before the subclass constructor body, but GetType() already returns the concrete
        /// subclass, so its OnMessage methods are found here.
        /// </summary>
        public RedisClient()
        {
            Initialize(this);
        }

        private void Initialize(object messageHandler)
        {
            try
            {
                // Only public instance methods are scanned, so private, protected or static
                // OnMessage methods are never registered.
                foreach (MethodInfo m in messageHandler.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance))
                {
                    // Each method is tried on its own, so one method that fails to compile does
                    // not stop the rest from being cached.
                    TryBuildCallCache(m);
                }
            }
            catch (Exception ex)
            {
                ApplicationManager.HandleException(ex);
            }
        }

        private void TryBuildCallCache(MethodInfo m)
        {
            try
            {
                // Worked example: for public void OnMessage(long id, QuoteRef q), the code below
                // builds (a, m) => this.OnMessage(a, (QuoteRef)m) and stores it under
                // typeof(QuoteRef).
                if (IsHandlerMethod(m))
                {
                    ParameterInfo[] parameters = m.GetParameters();
                    ParameterInfo param1 = parameters[0];
                    ParameterInfo param2 = parameters[1];
                    ParameterExpression parameter;
                    Expression convertParam1;
                    Expression convertParam2;
                    Expression call;
                    Expression<Action<long, Message>> expr;
                    parameter = Expression.Parameter(typeof(long), "affectedId");
                    ParameterExpression parameter1 = Expression.Parameter(typeof(Message), "message");
                    // The first parameter is already known to be long, so this conversion changes
                    // nothing; the second one is a downcast, which cannot fail because Crack only
                    // selects the entry whose key equals the message's runtime type.
                    convertParam1 = Expression.Convert(parameter, param1.ParameterType);
                    convertParam2 = Expression.Convert(parameter1, param2.ParameterType);
                    // Binding this as a constant makes each delegate belong to this instance, so
                    // the cache cannot be shared across instances.
                    call = Expression.Call(Expression.Constant(this), m, convertParam1, convertParam2);
                    expr = Expression.Lambda<Action<long, Message>>(call, parameter, parameter1);
                    // The indexer overwrites existing entries, so if two handlers take the same
                    // message type, only the one enumerated last is kept.
                    _callCache[param2.ParameterType] = expr.Compile();
                }
            }
            catch (Exception ex)
            {
                ApplicationManager.HandleException(ex);
            }
        }

        private bool IsHandlerMethod(MethodInfo m)
        {
            // A handler must have exactly two parameters, the first exactly long and the second
            // Message or a subclass. The return-type test then rejects non-void methods.
            if (m.IsPublic && m.Name.Equals("OnMessage") && m.GetParameters().Length == 2
                && m.GetParameters()[0].ParameterType == typeof(long) && (m.GetParameters()[1].ParameterType.IsSubclassOf(typeof(Message)) || m.GetParameters()[1].ParameterType == typeof(Message)))
                return m.ReturnType == typeof(void);
            return false;
        }
        /// <summary>
        /// Lookup is by exact runtime type, not by assignability. A message whose type derives from
        /// a handled type but has no handler of its own throws UnsupportedMessageType, and
        /// OnMessage(long, Message) only receives objects whose type is exactly Message.
        /// </summary>
        private void Crack(long affectedId, Message message)
        {
            Type type = message.GetType();
            Action<long, Message> action;
            if (_callCache.TryGetValue(type, out action))
                action(affectedId, message);
            else
                throw new UnsupportedMessageType(type?.Name);
        }
        private void HandleException(Exception ex)
        {
            ApplicationManager.HandleException(ex);
        }
        /// <summary>
        /// Closes with allowCommandsToComplete set to true and then drops all subscriptions. The
        /// fields are not cleared, so a later StartRedis replaces them.
        /// </summary>
        public void StopRedis()
        {
            try
            {
                if (connection != null)
                    connection.Close(true);
                if (_Subscriber != null)
                    _Subscriber.UnsubscribeAll();
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }

        }
        /// <summary>
        /// Calling this again tears down the previous multiplexer first, so only one connection and
        /// one set of subscriptions is live per instance.
        /// </summary>
        public async Task StartRedis(string IP, string Password)
        {
            try
            {
                StopRedis();
                // With AbortOnConnectFail off, Connect returns a multiplexer even when the
                // endpoint is down, and it keeps retrying in the background. That is why
                // subscribing may have to wait for ConnectionRestored.
                ConfigurationOptions cOption = new ConfigurationOptions
                {
                    AbortOnConnectFail = false,
                    Password = Password
                };
                cOption.EndPoints.Add(IP);
                connection = ConnectionMultiplexer.Connect(cOption);
                // When the server is not reachable yet, the channels are subscribed once the
                // multiplexer first restores the connection in the background.
                ConnectionMultiplexer pending = connection;
                // Set atomically to 1 by whichever path subscribes first, so an immediate
                // connection and a restore event that fire close together still subscribe only
                // once.
                int subscribed = 0;
                EventHandler<ConnectionFailedEventArgs> restored = null;
                restored = async (sender, e) =>
                {
                    try
                    {
                        // Events from a multiplexer that a later StartRedis call has already
                        // replaced are ignored, so a stale connection cannot subscribe.
                        if (pending != connection || Interlocked.Exchange(ref subscribed, 1) != 0)
                            return;
                        // The handler detaches itself so later reconnects do not run
                        // SubscribeChannels again.
                        pending.ConnectionRestored -= restored;
                        await SubscribeChannels();
                    }
                    catch (Exception ex)
                    {
                        HandleException(ex);
                    }
                };
                // The handler is attached before IsConnected is checked, so a restore that happens
                // between Connect and the check is still caught by one of the two paths.
                connection.ConnectionRestored += restored;
                // If the multiplexer is already connected, the flag is claimed here and the
                // restore handler is removed at once.
                if (connection.IsConnected && Interlocked.Exchange(ref subscribed, 1) == 0)
                {
                    connection.ConnectionRestored -= restored;
                    await SubscribeChannels();
                }
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
        }
        /// <summary>
        /// Each callback awaits a handler that runs its work synchronously and returns a completed
        /// task, so decoding and dispatch run on the subscription's callback thread.
        /// </summary>
        private async Task SubscribeChannels()
        {
            {
                {
                    _Subscriber = connection?.GetSubscriber();
                    // Default subscription priceStream
                    await _Subscriber?.SubscribeAsync(_PricesChannel, async (channel, message) =>
                    {
                        await PricesReflectionsAction(message);
                    });
                    await _Subscriber?.SubscribeAsync(_DealersChannel, async (channel, message) =>
                    {
                        await DealersReflectionsAction(message);
                    });
                    await _Subscriber?.SubscribeAsync(_TrxChannel, async (channel, message) =>
                    {
                        await TrxReflectionsAction(message);
                    });
                }
            }
        }
        private Task PricesReflectionsAction(RedisValue message)
        {
            try
            {
                // One payload carries a batch of quotes, decoded together as a disposable list.
                DisposableList<QuoteRef> quotesEvent = ApplicationManager._ArkFactory.ExctractReflection<DisposableList<QuoteRef>>(message);
                if (quotesEvent != null)
                {
                    // Quotes are dispatched concurrently, so OnMessage handlers for quote types
                    // must tolerate being called in parallel. Parallel.ForEach blocks until all
                    // quotes are handled, so the list is disposed only afterwards.
                    Parallel.ForEach(quotesEvent, quote =>
                    {
                        try
                        {
                            // Quotes carry no affected id, so 0 is passed.
                            Crack(0, quote);

                        }
                        catch (Exception ex)
                        {
                            // Caught per quote, so one failing handler does not cancel the rest of
                            // the batch.
                            HandleException(ex);
                        }
                    });
                    quotesEvent.Dispose();
                }
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
            return Task.CompletedTask;
        }

        /// <summary>
        /// The payload is decoded twice: first as a BaseRow to read FunctionToken and AffectedId,
        /// then as the Row type that token implies to extract its Data.
        /// </summary>
        public Task DealersReflectionsAction(RedisValue redisValue)
        {
            try
            {
                BaseRow tempBaseRow = ApplicationManager._ArkFactory.ExctractReflection<BaseRow>(redisValue);
                if (tempBaseRow != null)
                {
                    Message msg = null;
                    // Tokens not listed here leave msg null, and the payload is silently dropped.
                    switch (tempBaseRow.FunctionToken)
                    {
                        case Reflections_Enum.Login_Client_Office:
                        case Reflections_Enum.Login_Dealer_Department:
                            msg = ApplicationManager._ArkFactory.ExctractReflection<Row<LiveUser>>(redisValue).Data;
                            break;
                        case Reflections_Enum.Update_Client_Office:
                        case Reflections_Enum.Update_Dealer_Department:
                            msg = ApplicationManager._ArkFactory.ExctractReflection<Row<UpdateUserRef>>(redisValue).Data;
                            break;
                        case Reflections_Enum.Update_Dealer_Generic_Policy:
                            msg = ApplicationManager._ArkFactory.ExctractReflection<Row<DealerGenericPolicy>>(redisValue).Data;
                            break;
                        case Reflections_Enum.Create_Client_Office:
                        case Reflections_Enum.Create_Dealer_Department:
                            msg = ApplicationManager._ArkFactory.ExctractReflection<Row<User>>(redisValue).Data;
                            break;
                        case Reflections_Enum.Delete_Client_Office:
                            // Delete events carry no typed data; a bare Message tagged with the
                            // reflection kind is sent, which only an OnMessage(long, Message)
                            // handler can receive.
                            msg = new Message
                            {
                                Reflection = Reflections_Enum.Delete_Client_Office,
                            };
                            break;
                        case Reflections_Enum.Delete_Dealer_Department:
                            msg = new Message
                            {
                                Reflection = Reflections_Enum.Delete_Dealer_Department,
                            };
                            break;
                        case Reflections_Enum.Logout_Client_Office:
                        case Reflections_Enum.Logout_Dealer_Department:
                            msg = ApplicationManager._ArkFactory.ExctractReflection<Row<UserLogoutRef>>(redisValue).Data;
                            break;
                        case Reflections_Enum.Disconnect_Client_Office:
                        case Reflections_Enum.Disconnect_Dealer_Department:
                        case Reflections_Enum.Disconnect_Inside_Client_Office:
                        case Reflections_Enum.Disconnect_Inside_Dealer_Department:
                            msg = ApplicationManager._ArkFactory.ExctractReflection<Row<UserDisconnectRef>>(redisValue).Data;
                            break;
                        case Reflections_Enum.Update_SpaceStation_Setting:
                            msg = ApplicationManager._ArkFactory.ExctractReflection<Row<UpdateSpaceStationRef>>(redisValue).Data;
                            break;
                        case Reflections_Enum.User_Liquidated:
                            msg = ApplicationManager._ArkFactory.ExctractReflection<Row<AccountLiquidatedRef>>(redisValue).Data;
                            break;
                        case Reflections_Enum.Transfer_Client_Office:
                        case Reflections_Enum.Transfer_Dealer_Department:
                            msg = ApplicationManager._ArkFactory.ExctractReflection<Row<TransferRef>>(redisValue).Data;
                            break;
                        case Reflections_Enum.New_Currency:
                        case Reflections_Enum.Update_Currency:
                        case Reflections_Enum.Copy_Currency:
                            msg = ApplicationManager._ArkFactory.ExctractReflection<Row<Script>>(redisValue).Data;
                            break;
                        case Reflections_Enum.Delete_Currency:
                            msg = new Message
                            {
                                Reflection = Reflections_Enum.Delete_Currency
                            };
                            break;
                        case Reflections_Enum.Transfer_Currency:
                            msg = ApplicationManager._ArkFactory.ExctractReflection<Row<TransferScriptRef>>(redisValue).Data;
                            break;
                        case Reflections_Enum.Announce_Note:
                            msg = ApplicationManager._ArkFactory.ExctractReflection<Row<AnnounceNoteRef>>(redisValue).Data;
                            break;
                        case Reflections_Enum.Manual_Open_Position:
                        case Reflections_Enum.New_Market:
                            msg = ApplicationManager._ArkFactory.ExctractReflection<Row<NewMarketRef>>(redisValue).Data;
                            break;
                        case Reflections_Enum.Update_Open_Position:
                            msg = ApplicationManager._ArkFactory.ExctractReflection<Row<UpdateNewMarketRef>>(redisValue).Data;
                            break;
                        case Reflections_Enum.Delete_Open_Position:
                            msg = ApplicationManager._ArkFactory.ExctractReflection<Row<DeleteNewMarketRef>>(redisValue).Data;
                            break;
                        case Reflections_Enum.Manual_Close_Position:
                        case Reflections_Enum.Close_Market:
                            msg = ApplicationManager._ArkFactory.ExctractReflection<Row<ManualCloseMarketRef>>(redisValue).Data;
                            break;
                        case Reflections_Enum.Update_Close_Position:
                            msg = ApplicationManager._ArkFactory.ExctractReflection<Row<UpdateCloseMarketRef>>(redisValue).Data;
                            break;
                        case Reflections_Enum.Delete_Close_Position:
                            msg = ApplicationManager._ArkFactory.ExctractReflection<Row<DeleteCloseMarketRef>>(redisValue).Data;
                            break;
                        case Reflections_Enum.Close_Market_By_Hedge:
                            msg = ApplicationManager._ArkFactory.ExctractReflection<Row<CloseMarketByHedgeRef>>(redisValue).Data;
                            break;
                    }
                    // A null Data from the typed decode also lands here and is skipped, rather
                    // than reaching Crack and its null dereference.
                    if (msg != null)
                    {
                        // Unlike quotes and transactions, these events pass the row's AffectedId
                        // to the handler.
                        Crack(tempBaseRow.AffectedId, msg);
                        msg = null;
                    }

                    tempBaseRow.Dispose();
                }
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
            return Task.CompletedTask;
        }
        private Task TrxReflectionsAction(RedisValue message)
        {
            try
            {
                // Each transaction payload holds a single LiveTransaction, dispatched with
                // affected id 0.
                Row<LiveTransaction> _sendingQueue = ApplicationManager._ArkFactory.ExctractReflection<Row<LiveTransaction>>(message);
                if (_sendingQueue != null)
                {
                    Crack(0, _sendingQueue.Data);
                    _sendingQueue.Dispose();
                }
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
            return Task.CompletedTask;
        }

        /// <summary>
        /// Suppressing finalization is safe because Dispose(true) has already released the
        /// connection.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        /// <summary>
        /// The _disposed flag makes repeated calls do nothing. The connection is only touched when
        /// disposing is true, so finalizer runs do not reach into other managed objects.
        /// </summary>
        protected void Dispose(bool disposing)
        {
            if (!_disposed)
            {
                if (disposing)
                {
                    StopRedis();
                    connection?.Dispose();
                    // Clearing both fields makes any later StopRedis call do nothing.
                    connection = null;
                    _Subscriber = null;
                }
                _disposed = true;
            }
        }

        /// <summary>
        /// Only marks the instance disposed; the multiplexer is not closed from the finalizer
        /// thread.
        /// </summary>
        ~RedisClient()
        {
            Dispose(false);
        }
    }
}
