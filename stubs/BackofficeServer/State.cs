// Stand-in for the trading back office the Backoffice Mobile app talks to: the in-memory state loaded from Seed.json, the figures computed from it, and the Redis publisher.
using System.Globalization;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Serialization;
using StackExchange.Redis;

namespace BackofficeServer;

/// <summary>A refused request: becomes {"success":false,"message":…,"httpStatus":Status}.</summary>
public sealed class ApiError(int status, string message) : Exception(message)
{
    public int Status { get; } = status;
}

/// <summary>Dates go out without a zone suffix, in server-local time, as the app expects.</summary>
public sealed class DateConv : JsonConverter<DateTime>
{
    public const string Wire = "yyyy-MM-dd HH:mm:ss.fff";
    public override DateTime Read(ref Utf8JsonReader r, Type t, JsonSerializerOptions o) =>
        Req.ParseDate(r.GetString()) ?? throw new JsonException("bad date");
    // MaxValue keeps all its digits: the app tests "== DateTime.MaxValue" (e.g. openPositionCreatedDate = no position).
    public override void Write(Utf8JsonWriter w, DateTime v, JsonSerializerOptions o) =>
        w.WriteStringValue(v.ToString(v == DateTime.MaxValue ? "yyyy-MM-dd HH:mm:ss.fffffff" : Wire, CultureInfo.InvariantCulture));
}

// ---- Seed shapes, also the live state (fields: read and written with IncludeFields) ----

public sealed class Seed
{
    public List<Script> Scripts = [];
    public PolicySet Policies = new();
    public List<Company> Companies = [];
}

public sealed class PolicySet
{
    public List<Policy> DealerGeneric = [], DealerCurrency = [], ClientGeneric = [], ClientCurrency = [],
        RoboDealer = [], AccountMirroring = [], AgentCommission = [];
}

public sealed class Policy
{
    public long Id;
    public string PolicyName = "";
    public bool All;                                 // dealer generic: every can* flag…
    public Dictionary<string, bool> Flags = [];      // …then these single ones
    public bool AutoLiquidation, EnableHedging;      // client generic
    public int LiquidationTypeId = 2, MarginCallType = 2, HedgeCalculationTypeId = 1;
    public decimal LiquidationPoint, MarginCallValue;
    public int CommissionType = 1, CloseCommissionType = 1; // client currency: what a user's positions pay
    public decimal CommissionValue, CloseCommissionValue;
}

public sealed class Script
{
    public long Id, ParentId, TickDigits = 4;
    public long RefCurrencyId = 1;                   // 1 = account currency, no conversion (as Script.cs reads it)
    public string Name = "", Description = "", RowColor = "#FFFFFF";
    public int Type = 1;                             // ScriptType_Enum: 1 Script, 2 Group
    public int DecimalDigits = 5;
    public int RequiredMarginType = 1;               // 1 Fixed per unit of amount, 2 Percentage of the value
    public decimal ContractSize = 1, Bid, Spread, RequiredMargin;
    public bool DirectCalculation = true, RefDirectCalculation = true, BuyOnly, SellOnly;
    public decimal SeedBid, Ask, High, Low;
    public DateTime Time;
}

public sealed class User
{
    public long Id, ParentId, AccountId, GenericPolicyId, CurrencyPolicyId;
    public long RoboDealerPolicyId = -1, AccountMirroringPolicyId = -1, AgentCommissionPolicyId = -1;
    public int Type;                                 // UsersTypes_Enum: 1 Client, 2 Office, 3 Dealer, 4 Department
    public int TradingType = 1;
    public string UserName = "", Password = "", FirstName = "", LastName = "", Country = "", Email = "", Mobile = "", TelephonePass = "";
    public bool Demo, Locked, WhiteLabel, MultiSession, IgnoreLiquidation, Liquidated;
    public decimal PercentageLevel1 = 100, PercentageLevel2 = 100, PercentageLevel3 = 100, PercentageLevel4 = 100;
    public decimal Balance, Credit;                  // opening figures; money rows and trades come on top
    public double CreatedDaysAgo = 120;
    public DateTime OpenDate;
}

public sealed class Position
{
    public long Ticket, UserId, CurrencyId, CreatedById;
    public int PosType;                              // 1 Buy, 2 Sell
    public decimal Amount, Price, OpenCommission;
    public string Comment = "", Method = "LIVE", Ip = "127.0.0.1";
    public double HoursAgo;
    public List<Close> Closes = [];
    public DateTime Date;
    public decimal ClosedAmount => Closes.Sum(c => c.Amount);
    public decimal Remaining => Amount - ClosedAmount;
}

public sealed class Close
{
    public long Ticket;
    public decimal Amount, Price, Commission;
    public string Comment = "", Method = "LIVE";
    public double HoursAgo;
    public DateTime Date;
    public decimal RefPrice, Profit;
}

public sealed class Order
{
    public long Id, UserId, MakerId, CurrencyId, PosTicket;
    public int OrderType, BuySell;                   // OrderType_Enum 1 BuyLimit, 2 BuyStop, 3 SellLimit, 4 SellStop, 5 SLTP
    public decimal Amount, Price, Sl, Tp, HitPrice;
    public string Comment = "", Status = "open", Ip = "127.0.0.1"; // status: open, filled, canceled
    public double HoursAgo, EndHoursAgo, UpdatedHoursAgo = -1;
    public DateTime Date;
}

/// <summary>A robo-dealer request, tied to the position (open) or close ticket it ended in.</summary>
public sealed class Robo
{
    public long Id, Ticket;
    public decimal RequestedPrice, HandlingMarkup, HandlingValue;
    public double AcceptSeconds = 2;
    public bool OnHold, HasSLTP;
    public int HandlingModeType = 1, ParameterType = 1;
}

public sealed class Money
{
    public long Id, UserId, CreatedById;
    public int Type;                                 // MoneyTransaction_Enum 1..5
    public decimal Amount;
    public string Comment = "", Ip = "127.0.0.1";
    public double HoursAgo;
    public DateTime Date;
}

public sealed class Login
{
    public long UserId;
    public string Ip = "127.0.0.1", DeviceType = "Web", RedisKey = "";
    public double HoursAgo;
    public double? LogoutHoursAgo;                   // null: still logged in (a live user)
    public DateTime LoginDate;
    public DateTime? LogoutDate;
}

/// <summary>One transaction-log row; serialized camelCase it is the app's LiveTransaction.</summary>
public sealed class LogRow
{
    public long Id, TicketOrderId, UserId, TrxSubTypeId, CreatedById, CurrencyId, OpenPositionId;
    public int TrxLogActionTypeId = 1, TrxLogTransTypeId, OpenPolicyCommissionType, ClosePolicyCommissionType;
    public decimal Amount, Price, OpenCommission, OpenPolicyCommissionValue, ClosePolicyCommissionValue,
        CloseCommission, ClosePrice, CloseProfit, CloseRefCurrencyPrice, SlPrice, TpPrice;
    public string IpAddress = "127.0.0.1", Comment = "", Method = "LIVE", CurrencyName = "";
    public DateTime CreatedDate, OpenPositionCreatedDate = DateTime.MaxValue;
}

public sealed class Company
{
    public string CompanyName = "", CompanyWebsite = "", CompanyEmail = "", CompanyPhone = "", CompanyFacebook = "", CompanyWhatsApp = "";
    public List<string> Keywords = [];
    public bool HideMilliseconds, EnablePercentageFeature, CommissionAsPremium;
    public List<User> Users = [];
    public List<Position> Positions = [];
    public List<Order> Orders = [];
    public List<Robo> RoboOpen = [], RoboClose = [];
    public List<Money> Money = [];
    public List<Login> Logins = [];
    public List<LogRow> Logs = [];
    public User? UserById(long id) => Users.FirstOrDefault(u => u.Id == id);
}

public sealed record Session(string Token, Company Company, User User, Login Login);

/// <summary>Money figures of one client (or the sum over several).</summary>
public sealed record Fin(decimal Balance, decimal Credit, decimal Pl, decimal UsedMargin, decimal OpenComm, decimal CloseComm, decimal CloseProfit)
{
    public decimal Equity => Balance + Credit + Pl;
    public decimal FreeMargin => Equity - UsedMargin;
    public decimal MarginLevel => UsedMargin > 0 ? Math.Round(Equity / UsedMargin * 100, 2) : 0;
    public static Fin operator +(Fin a, Fin b) => new(a.Balance + b.Balance, a.Credit + b.Credit, a.Pl + b.Pl, a.UsedMargin + b.UsedMargin,
        a.OpenComm + b.OpenComm, a.CloseComm + b.CloseComm, a.CloseProfit + b.CloseProfit);
}

/// <summary>All state. Callers lock on the instance around every use.</summary>
public sealed partial class Store
{
    public static readonly JsonSerializerOptions Json = new()
    {
        PropertyNamingPolicy = JsonNamingPolicy.CamelCase,
        IncludeFields = true,
        Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping,
        Converters = { new DateConv() },
    };
    public static readonly JsonSerializerOptions Plain = new() { IncludeFields = true, Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

    public List<Script> Scripts = [];
    public PolicySet Policies = new();
    public List<Company> Companies = [];
    public readonly Dictionary<string, Session> Sessions = new(StringComparer.Ordinal);
    long _nextTicket, _nextLog = 1, _nextMoney;
    readonly Random _rnd = new();

    public static Store Load(string path)
    {
        var seed = JsonSerializer.Deserialize<Seed>(File.ReadAllText(path), new JsonSerializerOptions
        {
            PropertyNameCaseInsensitive = true,
            IncludeFields = true,
            ReadCommentHandling = JsonCommentHandling.Skip,
            AllowTrailingCommas = true,
        }) ?? throw new InvalidDataException("empty seed");
        var s = new Store { Scripts = seed.Scripts, Policies = seed.Policies, Companies = seed.Companies };
        var now = DateTime.Now;
        DateTime Ago(double h) => now.AddHours(-h);
        foreach (var sc in s.Scripts)
        {
            sc.SeedBid = sc.Bid;
            sc.Ask = sc.Type == 1 ? Math.Round(sc.Bid + sc.Spread, sc.DecimalDigits) : 0;
            sc.High = sc.Low = sc.Bid;
            sc.Time = now;
        }
        if (s.Companies.SelectMany(c => c.Users).GroupBy(u => u.Id).Any(g => g.Count() > 1))
            throw new InvalidDataException("user ids must be unique over all companies");
        foreach (var c in s.Companies)
        {
            foreach (var u in c.Users) u.OpenDate = Ago(u.CreatedDaysAgo * 24);
            foreach (var p in c.Positions)
            {
                p.Date = Ago(p.HoursAgo);
                if (p.CreatedById == 0) p.CreatedById = p.UserId;
                var sc = s.ScriptById(p.CurrencyId) ?? throw new InvalidDataException($"position {p.Ticket}: unknown script");
                foreach (var cl in p.Closes)
                {
                    cl.Date = Ago(cl.HoursAgo);
                    cl.RefPrice = sc.RefCurrencyId == 1 ? 1 : sc.RefCurrencyId == sc.Id ? cl.Price : s.ScriptById(sc.RefCurrencyId)?.SeedBid ?? 0;
                    cl.Profit = Pnl(sc, cl.Amount, p.Price, p.PosType, cl.Price, cl.RefPrice);
                }
            }
            foreach (var o in c.Orders) { o.Date = Ago(o.HoursAgo); if (o.MakerId == 0) o.MakerId = o.UserId; }
            foreach (var m in c.Money) m.Date = Ago(m.HoursAgo);
            foreach (var l in c.Logins)
            {
                l.LoginDate = Ago(l.HoursAgo);
                l.LogoutDate = l.LogoutHoursAgo is { } h ? Ago(h) : null;
                l.RedisKey = NewKey(l.UserId);
            }
            // the transaction log as the back office would have written it
            foreach (var p in c.Positions)
            {
                s.AddLog(c, s.OpenLog(c, p));
                foreach (var cl in p.Closes) s.AddLog(c, s.CloseLog(c, p, cl));
            }
            foreach (var o in c.Orders)
            {
                var sltp = o.OrderType == 5;
                LogRow L(int action, string method, DateTime at) => new()
                {
                    TicketOrderId = o.Id, UserId = o.UserId, Amount = o.Amount, TrxLogActionTypeId = action,
                    TrxLogTransTypeId = sltp ? 4 : 3, TrxSubTypeId = sltp ? o.BuySell : o.OrderType, IpAddress = o.Ip,
                    Comment = o.Comment, CreatedById = o.MakerId, CreatedDate = at, Price = o.Price, Method = method,
                    CurrencyId = o.CurrencyId, CurrencyName = s.ScriptById(o.CurrencyId)?.Name ?? "",
                    OpenPositionId = sltp ? o.PosTicket : 0, SlPrice = o.Sl, TpPrice = o.Tp,
                };
                s.AddLog(c, L(1, "LIVE", o.Date));
                if (o.UpdatedHoursAgo >= 0) s.AddLog(c, L(2, "LIVE", Ago(o.UpdatedHoursAgo)));
                if (o.Status == "canceled") s.AddLog(c, L(3, "CANCELED", Ago(o.EndHoursAgo)));
                if (o.Status == "filled") s.AddLog(c, L(3, "FILLED", Ago(o.EndHoursAgo)));
            }
            foreach (var m in c.Money) s.AddLog(c, MoneyLog(m));
        }
        var tickets = s.Companies.SelectMany(c => c.Positions.Select(p => p.Ticket).Concat(c.Positions.SelectMany(p => p.Closes.Select(x => x.Ticket))).Concat(c.Orders.Select(o => o.Id)));
        s._nextTicket = tickets.DefaultIfEmpty(5000).Max() + 1;
        s._nextMoney = s.Companies.SelectMany(c => c.Money.Select(m => m.Id)).DefaultIfEmpty(9000).Max() + 1;
        return s;
    }

    public static string NewKey(long userId) => $"session:{userId}:{Guid.NewGuid():N}";
    void AddLog(Company c, LogRow r) { r.Id = _nextLog++; c.Logs.Add(r); }

    public Script? ScriptById(long id) => Scripts.FirstOrDefault(x => x.Id == id);
    public Policy? ClientCurrencyPolicy(User u) => Policies.ClientCurrency.FirstOrDefault(p => p.Id == u.CurrencyPolicyId);
    public Policy? ClientGenericPolicy(User u) => Policies.ClientGeneric.FirstOrDefault(p => p.Id == u.GenericPolicyId);

    LogRow OpenLog(Company c, Position p)
    {
        var cp = Cp(c, p.UserId);
        return new()
        {
            TicketOrderId = p.Ticket, UserId = p.UserId, Amount = p.Amount, TrxLogTransTypeId = 1, TrxSubTypeId = p.PosType,
            IpAddress = p.Ip, Comment = p.Comment, CreatedById = p.CreatedById, CreatedDate = p.Date, Price = p.Price,
            OpenCommission = p.OpenCommission, Method = p.Method, CurrencyId = p.CurrencyId, CurrencyName = ScriptById(p.CurrencyId)?.Name ?? "",
            OpenPositionCreatedDate = p.Date, OpenPositionId = p.Ticket,
            OpenPolicyCommissionValue = cp?.CommissionValue ?? 0, OpenPolicyCommissionType = cp?.CommissionType ?? 0,
        };
    }

    LogRow CloseLog(Company c, Position p, Close cl)
    {
        var r = OpenLog(c, p);
        var cp = Cp(c, p.UserId);
        r.TicketOrderId = cl.Ticket; r.Amount = cl.Amount; r.TrxLogTransTypeId = 2; r.Comment = cl.Comment; r.CreatedDate = cl.Date;
        r.Method = cl.Method; r.ClosePrice = cl.Price; r.CloseProfit = cl.Profit; r.CloseCommission = cl.Commission;
        r.CloseRefCurrencyPrice = cl.RefPrice; r.CreatedById = cl.Method == "MANUAL" ? r.CreatedById : p.UserId;
        r.ClosePolicyCommissionValue = cp?.CloseCommissionValue ?? 0; r.ClosePolicyCommissionType = cp?.CloseCommissionType ?? 0;
        return r;
    }

    static LogRow MoneyLog(Money m) => new()
    {
        TicketOrderId = m.Id, UserId = m.UserId, Amount = m.Amount, TrxLogTransTypeId = 5, TrxSubTypeId = m.Type,
        IpAddress = m.Ip, Comment = m.Comment, CreatedById = m.CreatedById == 0 ? m.UserId : m.CreatedById, CreatedDate = m.Date,
        Method = "MANUAL",
    };

    // ---- prices and money ----

    /// <summary>Profit in the account currency, the formula of the app's Script.CalculatePnL.</summary>
    public static decimal Pnl(Script s, decimal amount, decimal open, int side, decimal close, decimal refPrice)
    {
        decimal D(decimal v) => v == 0 ? 0 : s.DirectCalculation ? v : 1 / v;
        decimal R(decimal v) => v == 0 ? 0 : s.RefDirectCalculation ? v : 1 / v;
        var pnl = amount * s.ContractSize * (D(close) - D(open)) * R(refPrice);
        return Math.Round(side == 2 ? -pnl : pnl, 2);
    }

    /// <summary>The live reference price: a buy is valued at the reference bid, a sell at its ask.</summary>
    public decimal RefPrice(Script s, int side) =>
        s.RefCurrencyId == 1 ? 1 : ScriptById(s.RefCurrencyId) is { } r ? (side == 1 ? r.Bid : r.Ask) : 0;

    public decimal Floating(Position p)
    {
        var s = ScriptById(p.CurrencyId);
        if (s == null || p.Remaining <= 0) return 0;
        return Pnl(s, p.Remaining, p.Price, p.PosType, p.PosType == 1 ? s.Bid : s.Ask, RefPrice(s, p.PosType));
    }

    public decimal Margin(Position p)
    {
        var s = ScriptById(p.CurrencyId);
        if (s == null || p.Remaining <= 0) return 0;
        if (s.RequiredMarginType == 2)
        {
            var rp = RefPrice(s, p.PosType);
            var conv = rp == 0 ? 0 : s.RefDirectCalculation ? rp : 1 / rp;
            return Math.Round(p.Remaining * s.ContractSize * p.Price * conv * s.RequiredMargin / 100, 2);
        }
        return Math.Round(p.Remaining * s.RequiredMargin, 2);
    }

    public Fin FinOf(Company c, User u)
    {
        decimal bal = u.Balance, credit = u.Credit;
        foreach (var m in c.Money.Where(m => m.UserId == u.Id))
            switch (m.Type)
            {
                case 1: case 5: bal += m.Amount; break;
                case 2: bal -= m.Amount; break;
                case 3: credit += m.Amount; break;
                case 4: credit -= m.Amount; break;
            }
        var pos = c.Positions.Where(p => p.UserId == u.Id).ToList();
        var openComm = pos.Sum(p => p.OpenCommission);
        var closeComm = pos.Sum(p => p.Closes.Sum(x => x.Commission));
        var closeProfit = pos.Sum(p => p.Closes.Sum(x => x.Profit));
        bal += closeProfit - closeComm - openComm;
        return new Fin(Math.Round(bal, 2), Math.Round(credit, 2), pos.Sum(Floating), pos.Sum(Margin), openComm, closeComm, closeProfit);
    }

    // ---- quotes ----

    /// <summary>One second of market: a small random walk of every Script-type bid, pulled back toward its seed price.</summary>
    public List<Dictionary<string, object>> Tick()
    {
        var now = DateTime.Now;
        var list = new List<Dictionary<string, object>>();
        foreach (var s in Scripts.Where(x => x.Type == 1 && x.Bid > 0))
        {
            var step = s.Bid * 0.0003m * (decimal)(_rnd.NextDouble() * 2 - 1) + (s.SeedBid - s.Bid) * 0.02m;
            var bid = Math.Round(s.Bid + step, s.DecimalDigits);
            if (bid > 0) s.Bid = bid;
            s.Ask = Math.Round(s.Bid + s.Spread, s.DecimalDigits);
            if (s.Time.Date != now.Date) s.High = s.Low = s.Bid;
            s.High = Math.Max(s.High, s.Bid);
            s.Low = Math.Min(s.Low, s.Bid);
            s.Time = now;
            list.Add(new()
            {
                ["ID"] = s.Id, ["Bid"] = s.Bid, ["Ask"] = s.Ask, ["High"] = s.High, ["Low"] = s.Low, ["LastPrice"] = s.Bid,
                ["TickTime"] = now.ToString("yyyy-MM-ddTHH:mm:ss", CultureInfo.InvariantCulture),
            });
        }
        return list;
    }

    // ---- users and scope ----

    public static HashSet<long> Subtree(Company c, long id)
    {
        var set = new HashSet<long> { id };
        for (var grew = true; grew;)
        {
            grew = false;
            foreach (var u in c.Users)
                if (u.Id != u.ParentId && !set.Contains(u.Id) && set.Contains(u.ParentId)) grew = set.Add(u.Id) | grew;
        }
        return set;
    }

    /// <summary>What the caller sees: every Client/Office of its company, plus its own subtree (itself included).</summary>
    public static HashSet<long> Visible(Session s)
    {
        var set = Subtree(s.Company, s.User.Id);
        foreach (var u in s.Company.Users.Where(u => u.Type is 1 or 2)) set.Add(u.Id);
        return set;
    }

    /// <summary>The node and its descendants the caller may see, less demo users unless withDemo.</summary>
    public static HashSet<long> Scope(Session s, long node, bool withDemo = true)
    {
        var vis = Visible(s);
        if (!vis.Contains(node)) throw new ApiError(404, $"Unknown user {node}");
        var set = Subtree(s.Company, node);
        set.IntersectWith(vis);
        if (!withDemo) set.RemoveWhere(id => s.Company.UserById(id)?.Demo == true);
        return set;
    }
}

/// <summary>Publishes on Redis; while Redis is unreachable nothing is sent and the connection is retried in the background.</summary>
public sealed class Bus
{
    ConnectionMultiplexer? _mux;

    public Bus(string endpoint)
    {
        _ = Task.Run(async () =>
        {
            try
            {
                var o = ConfigurationOptions.Parse(endpoint);
                o.AbortOnConnectFail = false;
                o.BacklogPolicy = BacklogPolicy.FailFast;
                _mux = await ConnectionMultiplexer.ConnectAsync(o);
            }
            catch (Exception e) { Console.Error.WriteLine($"BackofficeServer: Redis endpoint '{endpoint}' unusable: {e.Message}"); }
        });
    }

    public void Publish(string channel, object payload)
    {
        var m = _mux;
        if (m is not { IsConnected: true }) return;
        try { m.GetSubscriber().Publish(RedisChannel.Literal(channel), JsonSerializer.Serialize(payload, Store.Json), CommandFlags.FireAndForget); }
        catch { /* dropped: Redis went away between the check and the send */ }
    }

    /// <summary>{"functionToken":N,"affectedId":id,"data":{…}} on dealers_reflection.</summary>
    public void Reflect(int token, long affectedId, object data) =>
        Publish("dealers_reflection", new { functionToken = token, affectedId, data });
}
