// Stand-in for the trading back office the Backoffice Mobile app talks to: every gateway reply, computed from the state and the request.
using System.Globalization;
using System.Security.Cryptography;
using System.Text.Json;

namespace BackofficeServer;

/// <summary>The query string and body readers; every filter the app sends is read here.</summary>
public sealed class Req(HttpContext c)
{
    static readonly CultureInfo Inv = CultureInfo.InvariantCulture;
    static readonly string[] Formats = ["yyyy-MM-dd HH:mm:ss", "yyyy-MM-dd HH:mm:ss.fff", "yyyy-MM-ddTHH:mm:ss", "yyyy-MM-ddTHH:mm:ss.fff", "yyyy-MM-dd"];

    public static DateTime? ParseDate(string? s) =>
        DateTime.TryParseExact(s?.Trim(), Formats, Inv, DateTimeStyles.None, out var d) ? d : null;

    public string? Q(string name) => c.Request.Query[name].ToString() is { Length: > 0 } v ? v.Trim() : null;

    public long? Long(string name) => Q(name) is not { } v ? null
        : long.TryParse(v, NumberStyles.Integer, Inv, out var n) ? n : throw new ApiError(400, $"Invalid {name}");

    public DateTime From => Date("fromDate") ?? DateTime.MinValue;

    /// <summary>Absent, empty or year 9999 = open end.</summary>
    public DateTime To => Date("toDate") is { Year: < 9999 } d ? d : DateTime.MaxValue;

    DateTime? Date(string name) => Q(name) is not { } v ? null : ParseDate(v) ?? throw new ApiError(400, $"Invalid {name}: {v}");

    public bool In(DateTime d) => d >= From && d <= To;

    public bool WithDemo => Bool("withDemo", true);

    public bool Bool(string name, bool dflt) => Q(name) is not { } v ? dflt
        : bool.TryParse(v, out var b) ? b : throw new ApiError(400, $"Invalid {name}");

    /// <summary>currencyIds csv; null = all.</summary>
    public HashSet<long>? CurrencyIds => Ids("currencyIds");

    public HashSet<long>? Ids(string name) => Q(name) is not { } v ? null
        : v.Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries)
           .Select(x => long.TryParse(x, NumberStyles.Integer, Inv, out var n) ? n : throw new ApiError(400, $"Invalid {name}")).ToHashSet();

    public bool Currency(long id) => CurrencyIds is not { } set || set.Contains(id);

    public static string Ip(HttpContext c) => c.Connection.RemoteIpAddress is { } a
        ? (a.IsIPv4MappedToIPv6 ? a.MapToIPv4().ToString() : a.ToString()) : "127.0.0.1";

    public static async Task<JsonElement> Body(HttpContext c)
    {
        try
        {
            using var d = await JsonDocument.ParseAsync(c.Request.Body);
            return d.RootElement.Clone();
        }
        catch (JsonException) { throw new ApiError(400, "Invalid request body"); }
    }

    /// <summary>A member of a JSON object, matched case-insensitively.</summary>
    public static JsonElement? P(JsonElement e, string name)
    {
        if (e.ValueKind != JsonValueKind.Object) return null;
        foreach (var p in e.EnumerateObject())
            if (string.Equals(p.Name, name, StringComparison.OrdinalIgnoreCase)) return p.Value;
        return null;
    }

    public static string? S(JsonElement e, string name) => P(e, name) is not { } v ? null
        : v.ValueKind switch { JsonValueKind.String => v.GetString(), JsonValueKind.Null or JsonValueKind.Undefined => null, _ => v.GetRawText() };

    public static decimal? Dec(JsonElement e, string name) =>
        decimal.TryParse(S(e, name), NumberStyles.Float, Inv, out var d) ? d : null;

    public static long? Lng(JsonElement e, string name) =>
        long.TryParse(S(e, name), NumberStyles.Integer, Inv, out var n) ? n : null;

    /// <summary>An enum sent as its number (Newtonsoft's default) or as its member name.</summary>
    public static int? Enum(JsonElement e, string name, params string[] names)
    {
        var s = S(e, name);
        if (int.TryParse(s, NumberStyles.Integer, Inv, out var n)) return n;
        var i = Array.FindIndex(names, x => string.Equals(x, s, StringComparison.OrdinalIgnoreCase));
        return i >= 0 ? i + 1 : null;
    }
}

public sealed partial class Store
{
    static string Px(decimal v, Script? s) => v == 0 ? "" : v.ToString("F" + (s?.DecimalDigits ?? 5), CultureInfo.InvariantCulture);
    string Tele(Company c, long userId) => c.UserById(userId)?.TelephonePass ?? "";
    string Name(long currencyId) => ScriptById(currencyId)?.Name ?? "";
    Policy? Cp(Company c, long userId) => c.UserById(userId) is { } u ? ClientCurrencyPolicy(u) : null;

    // ---- broker list ----

    /// <summary>Keys exactly as Broker.cs names them (serialized with Store.Plain). HasAdminLicense is always false: the app's licence check stays in force.</summary>
    public List<object> Brokers(int port, string redis) => Companies.Select(c => (object)new
    {
        c.CompanyName, ServerURL = $"http://127.0.0.1:{port}/", c.Keywords, RedisURL = redis, RedisPW = "",
        c.HideMilliseconds, c.EnablePercentageFeature, c.CommissionAsPremium, c.CompanyWebsite, c.CompanyEmail,
        c.CompanyPhone, c.CompanyFacebook, c.CompanyWhatsApp, HasAdminLicense = false,
    }).ToList();

    // ---- login / logout ----

    public static int LoginToken(User u) => u.Type is 1 or 2 ? 7 : 8;

    public Session? SessionFor(string authorization)
    {
        const string bearer = "Bearer ";
        if (!authorization.StartsWith(bearer, StringComparison.OrdinalIgnoreCase)) return null;
        return Sessions.GetValueOrDefault(authorization[bearer.Length..].Trim());
    }

    public object LoginUser(string? company, string? userName, string? password, string? deviceType, string ip, Bus bus)
    {
        var c = Companies.FirstOrDefault(x => string.Equals(x.CompanyName, company?.Trim(), StringComparison.OrdinalIgnoreCase))
            ?? throw new ApiError(400, "Invalid company");
        var u = c.Users.FirstOrDefault(x => string.Equals(x.UserName, userName?.Trim(), StringComparison.OrdinalIgnoreCase) && x.Password == password)
            ?? throw new ApiError(401, "Invalid username or password");
        if (u.Locked) throw new ApiError(401, "User is locked");
        if (!u.MultiSession) // a single-session user's earlier sessions end (the login reflection tells the app)
        {
            foreach (var l in c.Logins.Where(l => l.UserId == u.Id && l.LogoutDate == null)) l.LogoutDate = DateTime.Now;
            foreach (var old in Sessions.Values.Where(x => x.User == u).ToList()) Sessions.Remove(old.Token);
        }
        var token = Convert.ToHexString(RandomNumberGenerator.GetBytes(32)).ToLowerInvariant();
        var login = new Login { UserId = u.Id, Ip = ip, DeviceType = string.IsNullOrWhiteSpace(deviceType) ? "Admin" : deviceType, LoginDate = DateTime.Now, RedisKey = NewKey(u.Id) };
        c.Logins.Add(login);
        Sessions[token] = new Session(token, c, u, login);
        bus.Reflect(LoginToken(u), u.Id, LiveUser(login));
        var offset = TimeZoneInfo.Local.GetUtcOffset(DateTime.Now).TotalHours;
        List<long> Ids(List<Policy> l) => l.Select(p => p.Id).ToList();
        return new
        {
            id = u.Id, firstName = u.FirstName, lastName = u.LastName, userTypeId = u.Type, parentId = u.ParentId,
            forceChangePW = false, canTransferMoney = true, demo = u.Demo, termsAccepted = true, userName = u.UserName,
            gmtOffset = offset, serverGmtOffset = offset, token,
            clientCurrencyPolicyIdNodes = Ids(Policies.ClientCurrency), clientGenericPolicyIdNodes = Ids(Policies.ClientGeneric),
            dealerCurrencyPolicyIdNodes = Ids(Policies.DealerCurrency), dealerGenericPolicyIdNodes = Ids(Policies.DealerGeneric),
            roboDealerPolicyIdNodes = Ids(Policies.RoboDealer), accountMirroringPolicyIdNodes = Ids(Policies.AccountMirroring),
            agentCommissionPolicyIdNodes = Ids(Policies.AgentCommission),
            isMultiSession = u.MultiSession, redisKey = login.RedisKey, amountScaleValue = 2,
        };
    }

    public void Logout(Session s, Bus bus)
    {
        Sessions.Remove(s.Token);
        s.Login.LogoutDate = DateTime.Now;
        bus.Reflect(LoginToken(s.User) + 2, s.User.Id, new { redisKey = s.Login.RedisKey });
    }

    static object LiveUser(Login l) => new { ipAddress = l.Ip, loginTime = l.LoginDate, deviceType = l.DeviceType, redisKey = l.RedisKey, userId = l.UserId };

    // ---- admin ----

    public List<object> LiveUsers(Session s)
    {
        var vis = Visible(s);
        return s.Company.Logins.Where(l => l.LogoutDate == null && vis.Contains(l.UserId)).OrderByDescending(l => l.LoginDate).Select(LiveUser).ToList();
    }

    public List<LogRow> TrxLogs(Session s, long node, Req q)
    {
        var scope = Scope(s, node, q.WithDemo);
        long? ticket = q.Long("ticketOrderId"), action = q.Long("trxLogActionTypeId"), trans = q.Long("trxLogTransTypeId"),
              sub = q.Long("trxSubTypeId"), by = q.Long("createdById"), limit = q.Long("limit");
        string? ip = q.Q("ipAddress"), method = q.Q("method");
        var rows = s.Company.Logs.Where(r => scope.Contains(r.UserId) && q.In(r.CreatedDate)
                && (ticket == null || r.TicketOrderId == ticket) && (action is null or 0 || r.TrxLogActionTypeId == action)
                && (trans is null or 0 || r.TrxLogTransTypeId == trans) && (sub is null or 0 || r.TrxSubTypeId == sub)
                && (by == null || r.CreatedById == by) && (ip == null || r.IpAddress.Contains(ip, StringComparison.OrdinalIgnoreCase))
                && (method == null || string.Equals(r.Method, method, StringComparison.OrdinalIgnoreCase))
                && (r.CurrencyId <= 0 ? q.CurrencyIds == null : q.Currency(r.CurrencyId)))
            .OrderByDescending(r => r.CreatedDate).ThenByDescending(r => r.Id);
        return (limit is > 0 ? rows.Take((int)Math.Min(limit.Value, int.MaxValue)) : rows).ToList();
    }

    public List<object> UsersOf(Session s)
    {
        var vis = Visible(s);
        return s.Company.Users.Where(u => vis.Contains(u.Id)).OrderBy(u => u.Id).Select(u => (object)new
        {
            id = u.Id, parentId = u.ParentId, userType = u.Type, userName = u.UserName, firstName = u.FirstName, lastName = u.LastName,
            accountId = u.AccountId, locked = u.Locked, demo = u.Demo, whiteLabel = u.WhiteLabel, genericPolicyId = u.GenericPolicyId,
            currencyPolicyId = u.CurrencyPolicyId, percentageLevel1 = u.PercentageLevel1, percentageLevel2 = u.PercentageLevel2,
            percentageLevel3 = u.PercentageLevel3, percentageLevel4 = u.PercentageLevel4, accountMirroringPolicyId = u.AccountMirroringPolicyId,
            roboDealerPolicyId = u.RoboDealerPolicyId, agentCommissionPolicyId = u.AgentCommissionPolicyId,
        }).ToList();
    }

    public List<object> ScriptsOut() => Scripts.Select(s =>
    {
        var q = s.Type == 1;
        return (object)new
        {
            id = s.Id, copiedCurrencyId = 0, name = s.Name, used = true, openDay = 1, closeDay = 5,
            openTime = DateTime.MinValue.AddMinutes(5), closeTime = DateTime.MinValue.AddHours(23).AddMinutes(55),
            dailyCloseTimeFrom1 = DateTime.MinValue, dailyCloseTimeTo1 = DateTime.MinValue, dailyCloseTimeFrom2 = DateTime.MinValue,
            dailyCloseTimeTo2 = DateTime.MinValue, dailyCloseTimeFrom3 = DateTime.MinValue, dailyCloseTimeTo3 = DateTime.MinValue,
            tickDigits = s.TickDigits, closed = false, referenceCurrencyId = s.RefCurrencyId, decimalDigits = s.DecimalDigits,
            sellOnly = s.SellOnly, buyOnly = s.BuyOnly, description = s.Description, currencyTypeId = s.Type, parentId = s.ParentId,
            amountUnitId = 1, rowColor = s.RowColor, autoStopTrade = false, autoStopTradeSeconds = 0, requotable = false,
            moveIfClosed = false, spreadFromBid = true, feederName = q ? "Standin Feed" : "", expiryDate = DateTime.MaxValue.Date,
            contractSize = s.ContractSize, directCalculation = s.DirectCalculation, refDirectCalculation = s.RefDirectCalculation,
            bid = q ? s.Bid : (decimal?)null, ask = q ? s.Ask : (decimal?)null, high = q ? s.High : (decimal?)null,
            low = q ? s.Low : (decimal?)null, lastPrice = q ? s.Bid : (decimal?)null, time = q ? s.Time : (DateTime?)null,
        };
    }).ToList();

    public static readonly string[] DealerFlags =
    [
        "canAdjustment", "canControlPercentage1", "canControlPercentage2", "canControlPercentage3", "canControlPercentage4",
        "canCreateClient", "canCreateClientCurrencyPolicy", "canCreateRoboDealerPolicy", "canCreateAccountMirroringPolicy",
        "canCreateAgentCommissionPolicy", "canUpdateDeleteAccountMirroringPolicy", "canUpdateDeleteAgentCommissionPolicy",
        "canCreateClientGenericPolicy", "canCreateDealer", "canCreateDealerCurrencyPolicy", "canCreateDealerGenericPolicy",
        "canCreditIn", "canCreditOut", "canDeposit", "canDisconnectClient", "canDisconnectDealer", "canManageCurrencySetting",
        "canManagePosition", "canOpenCloseMannualPosition", "canOpenCloseMarketPosition", "canOpenEntryOrder", "canSeeClientNames",
        "canSeeFloatingScreen", "canSeeManualHandlingScreen", "canSeeOnlineSessionScreen", "canSeeReportTransactionsLog",
        "canSeeReportUserDetails", "canSeeReportMoneyTransactions", "canSeeReportOpenPositions", "canSeeReportOpenHistory",
        "canSeeReportCloseHistory", "canSeeReportOrders", "canSeeReportFinancialStandings", "canSeeReportLoginHistory",
        "canSeeReportOpenRoboOrders", "canSeeReportCloseRoboOrders", "canSeeSettledScreen", "canSeeTransactionLogScreen",
        "canShowHideHistoryTransactions", "canTransferClients", "canUpdateClient", "canDeleteClient",
        "canUpdateDeleteClientCurrencyPolicy", "canUpdateDeleteRoboDealerPolicy", "canUpdateDeleteClientGenericPolicy",
        "canUpdateDeleteDealer", "canUpdateDeleteDealerCurrencyPolicy", "canUpdateDeleteDealerGenericPolicy",
        "canUpdateDeleteEntryOrder", "canUpdateDeleteMoneyTransaction", "canUpdateDeletePosition", "canUpdateVisible",
        "canUpdateBuyOnly", "canUpdateSellOnly", "canUpdateCloseCommissionType", "closeCommissionValue", "openCommissionType",
        "openedCommissionValue", "canUpdateAutoOrder", "canUpdateAutoMarket", "canUpdateLimitOffset", "canUpdateMaxDeals",
        "canUpdateMaxQuantity", "canUpdateMinDeals", "canUpdateRequiredMarginType", "canUpdateRequiredMarginValue",
        "canUpdateSpreadValue", "canUpdateSpreadBalance", "canUpdateSpreadType", "canUpdateStopOffset", "canRestartServices",
        "canAssignRoboPolicy", "canAssignAccountMirroringPolicy", "canAssignAgentCommissionPolicy", "canControlServerSettings",
        "canUpdateCanTransferMoney", "canCreateOffice", "canCreateUpdateDemo", "canCreateUpdateMultisession",
        "canUpdateClientPriceExecution", "canWithdraw",
    ];

    static Dictionary<string, object> DealerPolicyOut(Policy p)
    {
        var d = new Dictionary<string, object> { ["id"] = p.Id, ["policyName"] = p.PolicyName };
        foreach (var f in DealerFlags) d[f] = p.Flags.TryGetValue(f, out var v) ? v : p.All;
        d["gmtOffset"] = TimeZoneInfo.Local.GetUtcOffset(DateTime.Now).TotalHours;
        d["slideNews"] = "";
        d["createdBy"] = 0;
        d["canUpdateAllFields"] = p.All;
        return d;
    }

    static object ClientPolicyOut(Policy p) => new
    {
        id = p.Id, policyName = p.PolicyName, autoLiquidation = p.AutoLiquidation, dailyStatement = true, enableHedging = p.EnableHedging,
        weeklyStatement = false, monthlyStatement = true, gmtOffset = TimeZoneInfo.Local.GetUtcOffset(DateTime.Now).TotalHours, slideNews = "",
        hedgeCalculationTypeId = p.HedgeCalculationTypeId, calculateOpenCommissionTypeId = 1, calculateCloseCommissionTypeId = 1,
        liquidationPoint = p.LiquidationPoint, liquidationTypeId = p.LiquidationTypeId, MarginCallType = p.MarginCallType,
        marginCallValue = p.MarginCallValue, statementFooter = "", statementHeader = "", createdBy = 0,
    };

    static object Basic(Policy p) => new { id = p.Id, policyName = p.PolicyName };

    /// <summary>dealer/policy/{platform}/{id}; platform 2 Dealer, 1 Client.</summary>
    public object GenericPolicy(int platform, long id) => platform switch
    {
        2 => Policies.DealerGeneric.FirstOrDefault(p => p.Id == id) is { } d ? DealerPolicyOut(d) : throw new ApiError(404, $"Unknown dealer generic policy {id}"),
        1 => Policies.ClientGeneric.FirstOrDefault(p => p.Id == id) is { } c ? ClientPolicyOut(c) : throw new ApiError(404, $"Unknown client generic policy {id}"),
        _ => throw new ApiError(400, $"Invalid platform {platform}"),
    };

    /// <summary>Generic policies of a platform, with details when withDetail=True.</summary>
    public List<object> GenericPolicies(int platform, bool detail) => platform switch
    {
        2 => Policies.DealerGeneric.Select(p => detail ? DealerPolicyOut(p) : Basic(p)).ToList(),
        1 => Policies.ClientGeneric.Select(p => detail ? ClientPolicyOut(p) : Basic(p)).ToList(),
        _ => throw new ApiError(400, $"Invalid platform {platform}"),
    };

    public List<object> CurrencyPolicies(int platform) => platform switch
    {
        2 => Policies.DealerCurrency.Select(Basic).ToList(),
        1 => Policies.ClientCurrency.Select(Basic).ToList(),
        _ => throw new ApiError(400, $"Invalid platform {platform}"),
    };

    public List<object> MoneyReport(Session s, long node, Req q)
    {
        var scope = Scope(s, node, q.WithDemo);
        return s.Company.Money.Where(m => scope.Contains(m.UserId) && q.In(m.Date)).OrderByDescending(m => m.Date)
            .Select(m => (object)new { id = m.Id, userId = m.UserId, amount = m.Amount, transactionTypeId = m.Type, comment = m.Comment, transactionTime = m.Date })
            .ToList();
    }

    public List<object> UsersDetails(Session s, long node)
    {
        var scope = Scope(s, node);
        return s.Company.Users.Where(u => scope.Contains(u.Id)).OrderBy(u => u.Id).Select(u => (object)new
        {
            userId = u.Id, createdBy = u.ParentId, termsAcceptedDate = u.OpenDate.AddHours(1), openDate = u.OpenDate, country = u.Country,
            email = u.Email, mobile = u.Mobile, telephonePass = u.TelephonePass, firstName = u.FirstName, lastName = u.LastName,
            username = u.UserName, accountId = u.AccountId, blockFrequentTradesSeconds = "0", userType = u.Type, tradingType = u.TradingType,
            currenciesPoliciesID = u.CurrencyPolicyId, roboDealerPolicyId = u.RoboDealerPolicyId, accountMirroringPolicyId = u.AccountMirroringPolicyId,
            agentCommissionPolicyId = u.AgentCommissionPolicyId, genericPoliciesID = u.GenericPolicyId, ignoreLiquidation = u.IgnoreLiquidation,
            liquidated = u.Liquidated, isDemo = u.Demo, allowMultiSession = u.MultiSession, validateMoneyBeforeEntry = true,
            validateMoneyBeforeClose = false, termsAccepted = true, locked = u.Locked,
        }).ToList();
    }

    static int Side(string? posType) => int.TryParse(posType, out var n) && n is 1 or 2 ? n : 0; // 0 (or anything else) = both

    public List<object> ClosedPositions(Session s, long node, Req q)
    {
        var scope = Scope(s, node, q.WithDemo);
        return (from p in s.Company.Positions where scope.Contains(p.UserId) && q.Currency(p.CurrencyId)
                from cl in p.Closes where q.In(cl.Date) orderby cl.Date descending
                select (object)new
                {
                    userID = p.UserId, currencyName = Name(p.CurrencyId), ticketID = cl.Ticket, posType = p.PosType, openTicketID = p.Ticket,
                    posCurrencyID = p.CurrencyId, closeDate = cl.Date, openDate = p.Date, closeAmount = cl.Amount, openPrice = p.Price,
                    closePrice = cl.Price, closeRefCurrencyPrice = cl.RefPrice, closeCommission = cl.Commission, openPosAmount = p.Amount,
                    openCommission = p.OpenCommission, closeComment = cl.Comment, closeProfit = cl.Profit, clientTelePass = Tele(s.Company, p.UserId),
                }).ToList();
    }

    public List<object> OpenHistory(Session s, long node, string? posType, Req q)
    {
        var scope = Scope(s, node, q.WithDemo);
        var side = Side(posType);
        return s.Company.Positions.Where(p => scope.Contains(p.UserId) && q.Currency(p.CurrencyId) && q.In(p.Date) && (side == 0 || p.PosType == side))
            .OrderByDescending(p => p.Date).Select(p =>
            {
                var cp = Cp(s.Company, p.UserId);
                return (object)new
                {
                    ticketID = p.Ticket, userID = p.UserId, posCurrencyID = p.CurrencyId, posDate = p.Date, openAmount = p.Amount,
                    closeAmount = p.ClosedAmount, posPrice = p.Price, posType = p.PosType, openCommission = p.OpenCommission,
                    currencyName = Name(p.CurrencyId), methodType = p.Method, policyCommType = cp?.CommissionType ?? 0,
                    policyCommValue = cp?.CommissionValue ?? 0, posComment = p.Comment,
                };
            }).ToList();
    }

    public List<object> OrdersReport(Session s, long node, string? orderType, Req q)
    {
        var scope = Scope(s, node, q.WithDemo);
        var type = int.TryParse(orderType, out var n) && n is >= 1 and <= 5 ? n : 0;
        return s.Company.Orders.Where(o => scope.Contains(o.UserId) && q.Currency(o.CurrencyId) && q.In(o.Date) && (type == 0 || o.OrderType == type))
            .OrderByDescending(o => o.Date).Select(o =>
            {
                var sc = ScriptById(o.CurrencyId);
                var hit = o.Status == "filled";
                var refHit = !hit || sc == null ? "" : sc.RefCurrencyId == 1 ? "1" : sc.RefCurrencyId == sc.Id ? Px(o.HitPrice, sc) : Px(ScriptById(sc.RefCurrencyId)?.SeedBid ?? 0, ScriptById(sc.RefCurrencyId));
                return (object)new
                {
                    userId = o.UserId, orderMakerUserID = o.MakerId, orderCurrencyID = o.CurrencyId, orderDate = o.Date, orderID = o.Id,
                    orderAmount = o.Amount, orderSLPrice = Px(o.Sl, sc), orderTPPrice = Px(o.Tp, sc), orderHitPrice = hit ? Px(o.HitPrice, sc) : "",
                    orderComment = o.Comment, buySell = o.BuySell, orderType = o.OrderType, orderPrice = Px(o.Price, sc),
                    posTicketID = o.PosTicket, orderRefSymHitPrice = refHit,
                };
            }).ToList();
    }

    public List<object> LoginHistory(Session s, long node, Req q)
    {
        var scope = Scope(s, node, q.WithDemo);
        var ip = q.Q("ipAddress");
        return s.Company.Logins.Where(l => scope.Contains(l.UserId) && q.In(l.LoginDate) && (ip == null || l.Ip.Contains(ip, StringComparison.OrdinalIgnoreCase)))
            .OrderByDescending(l => l.LoginDate)
            .Select(l => (object)new { userID = l.UserId, loginDate = l.LoginDate, logoutDate = l.LogoutDate ?? DateTime.MinValue, userIP = l.Ip, deviceType = l.DeviceType })
            .ToList();
    }

    public List<object> RoboOpenReport(Session s, long node, Req q)
    {
        var scope = Scope(s, node, q.WithDemo);
        return (from r in s.Company.RoboOpen
                let p = s.Company.Positions.FirstOrDefault(x => x.Ticket == r.Ticket)
                where p != null && scope.Contains(p.UserId) && q.In(p.Date.AddSeconds(-r.AcceptSeconds))
                let cp = Cp(s.Company, p.UserId)
                orderby p.Date descending
                select (object)new
                {
                    id = r.Id, userId = p.UserId, acceptedOpenPositionId = p.Ticket, currencyId = p.CurrencyId, amount = p.Amount,
                    requestedPrice = r.RequestedPrice == 0 ? p.Price : r.RequestedPrice, acceptedPrice = p.Price, marketOrderTypeId = p.PosType,
                    comment = p.Comment, methodType = p.Method, currencyName = Name(p.CurrencyId), hasSLTP = r.HasSLTP,
                    requestedCreatedDate = p.Date.AddSeconds(-r.AcceptSeconds), acceptedCreatedDate = p.Date, fullyClosed = p.Remaining <= 0,
                    closedAmount = p.ClosedAmount, managedAmount = p.Amount, onHold = r.OnHold, openCommission = p.OpenCommission,
                    policyCommissionValue = cp?.CommissionValue ?? 0, policyCommissionType = cp?.CommissionType ?? 0,
                    handlingMarkup = r.HandlingMarkup, handlingValue = r.HandlingValue, handlingModeType = r.HandlingModeType,
                    roboDealerParameterType = r.ParameterType, ipAddress = p.Ip,
                }).ToList();
    }

    public List<object> RoboCloseReport(Session s, long node, Req q)
    {
        var scope = Scope(s, node, q.WithDemo);
        return (from r in s.Company.RoboClose
                let p = s.Company.Positions.FirstOrDefault(x => x.Closes.Any(c => c.Ticket == r.Ticket))
                where p != null && scope.Contains(p.UserId)
                let cl = p.Closes.First(c => c.Ticket == r.Ticket)
                where q.In(cl.Date.AddSeconds(-r.AcceptSeconds))
                let cp = Cp(s.Company, p.UserId)
                orderby cl.Date descending
                select (object)new
                {
                    id = r.Id, userId = p.UserId, marketOrderTypeId = p.PosType, currencyId = p.CurrencyId, currencyName = Name(p.CurrencyId),
                    acceptedClosedPositionId = cl.Ticket, openPositionId = p.Ticket, closeAmount = cl.Amount,
                    requestedClosePrice = r.RequestedPrice == 0 ? cl.Price : r.RequestedPrice, acceptedClosePrice = cl.Price,
                    closeRefCurrencyPrice = cl.RefPrice, closeComment = cl.Comment, methodType = cl.Method, closeProfit = cl.Profit,
                    closeCommission = cl.Commission, policyCommissionValue = cp?.CloseCommissionValue ?? 0, policyCommissionType = cp?.CloseCommissionType ?? 0,
                    requestedCreatedDate = cl.Date.AddSeconds(-r.AcceptSeconds), acceptedCreatedDate = cl.Date,
                    handlingMarkup = r.HandlingMarkup, handlingValue = r.HandlingValue, handlingModeType = r.HandlingModeType,
                    roboDealerParameterType = r.ParameterType, ipAddress = p.Ip,
                }).ToList();
    }

    // ---- trading ----

    /// <summary>One row per close of the node's subtree in the window; the app sums them per script and counts them as deals.</summary>
    public List<object> ClosedSummary(Session s, long node, Req q)
    {
        var scope = Scope(s, node);
        return (from p in s.Company.Positions where scope.Contains(p.UserId)
                from cl in p.Closes where q.In(cl.Date) orderby cl.Date
                select (object)new
                {
                    posTypeId = p.PosType, closeAmount = cl.Amount, posPrice = p.Price, closePrice = cl.Price, closeCommission = cl.Commission,
                    posCurrencyId = p.CurrencyId, closeForId = p.UserId, closeProfit = cl.Profit, closeRefCurrencyPrice = cl.RefPrice,
                }).ToList();
    }

    /// <summary>One row per open position of the node's subtree with its remaining amount, as Manual_Open_Position adds one.</summary>
    public List<object> OpenedSummary(Session s, long node)
    {
        var scope = Scope(s, node);
        return s.Company.Positions.Where(p => scope.Contains(p.UserId) && p.Remaining > 0).OrderBy(p => p.Date).Select(p => (object)new
        {
            posTypeId = p.PosType, posOpenAmount = p.Remaining, posPrice = p.Price,
            openCommission = Math.Round(p.OpenCommission * p.Remaining / p.Amount, 2), posCurrencyId = p.CurrencyId, openForId = p.UserId,
        }).ToList();
    }

    public List<object> OpenPositions(Session s, long node, string? posType, Req q)
    {
        var scope = Scope(s, node, q.WithDemo);
        var side = Side(posType);
        return s.Company.Positions.Where(p => scope.Contains(p.UserId) && p.Remaining > 0 && q.Currency(p.CurrencyId) && q.In(p.Date) && (side == 0 || p.PosType == side))
            .OrderByDescending(p => p.Date).Select(p => (object)new
            {
                userId = p.UserId, ticketID = p.Ticket, clientTelePass = Tele(s.Company, p.UserId), posCurrencyID = p.CurrencyId, posDate = p.Date,
                openAmount = p.Amount, closeAmount = p.ClosedAmount, posType = p.PosType, posPrice = p.Price, openCommission = p.OpenCommission,
                posComment = p.Comment,
            }).ToList();
    }

    /// <summary>A row per Client under each of userIds (none = the whole visible tree).</summary>
    public List<object> Finance(Session s, Req q)
    {
        var totals = q.Bool("withTotals", true);
        var ids = q.Ids("userIds") ?? [.. s.Company.Users.Where(u => u.Type is 1 or 2 && s.Company.UserById(u.ParentId) == null).Select(u => u.Id)];
        var clients = ids.SelectMany(id => Scope(s, id, q.WithDemo)).Distinct().Select(s.Company.UserById).Where(u => u is { Type: 1 }).OrderBy(u => u!.Id);
        return clients.Select(u =>
        {
            var f = FinOf(s.Company, u!);
            var gp = ClientGenericPolicy(u!);
            return (object)new
            {
                userId = u!.Id, accountId = u.AccountId, clientTelePass = u.TelephonePass, liquidationType = gp?.LiquidationTypeId ?? 2,
                liquidationPoint = gp?.LiquidationPoint ?? 0, ignoreLiquidation = u.IgnoreLiquidation, liquidated = u.Liquidated,
                autoLiquidation = gp?.AutoLiquidation ?? false, balance = f.Balance, currentPL = f.Pl, credit = f.Credit, equity = f.Equity,
                usedMargin = f.UsedMargin, freeMargin = f.FreeMargin, marginLevel = f.MarginLevel,
                totalOpenCommission = totals ? f.OpenComm : 0, totalCloseCommission = totals ? f.CloseComm : 0, totalCloseProfit = totals ? f.CloseProfit : 0,
            };
        }).ToList();
    }

    /// <summary>The user's figures; for an Office the sum over its clients.</summary>
    public object UserFinancials(Session s, long node)
    {
        var u = s.Company.UserById(node)!;
        var clients = Scope(s, node).Select(s.Company.UserById).Where(x => x is { Type: 1 }).ToList();
        var f = clients.Select(x => FinOf(s.Company, x!)).Aggregate(new Fin(0, 0, 0, 0, 0, 0, 0), (a, b) => a + b);
        var gp = ClientGenericPolicy(u);
        return new
        {
            accountId = u.AccountId, userId = u.Id, liquidationType = (long)(gp?.LiquidationTypeId ?? 2), liquidationPoint = (long)(gp?.LiquidationPoint ?? 0),
            ignoreLiquidation = u.IgnoreLiquidation, autoLiquidation = gp?.AutoLiquidation ?? false, balance = f.Balance, currentPL = f.Pl,
            credit = f.Credit, equity = f.Equity, usedMargin = f.UsedMargin, freeMargin = f.FreeMargin, marginLevel = f.MarginLevel,
            clientCurrencyPolicyId = u.CurrencyPolicyId, clientGenericPolicyId = u.GenericPolicyId,
            totalOpenCommission = f.OpenComm, totalCloseCommission = f.CloseComm, totalCloseProfit = f.CloseProfit,
        };
    }

    // ---- writes ----

    static JsonElement.ArrayEnumerator Forms(JsonElement body, string name) =>
        Req.P(body, name) is { ValueKind: JsonValueKind.Array } a && a.GetArrayLength() > 0 ? a.EnumerateArray() : throw new ApiError(400, $"No {name} in the request");

    /// <summary>Data holds a {"message"} row for each refused form only.</summary>
    public List<object> MoneyTransaction(Session s, JsonElement body, string ip, Bus bus)
    {
        var refused = new List<object>();
        foreach (var f in Forms(body, "newMoneyTransactionForms"))
            if (OneMoney(s, f, ip, bus) is { } why) refused.Add(new { message = why });
        return refused;
    }

    string? OneMoney(Session s, JsonElement f, string ip, Bus bus)
    {
        var c = s.Company;
        var uid = Req.Lng(f, "userId");
        if (uid is not { } id || c.UserById(id) is not { Type: 1 } u) return $"Unknown client {Req.S(f, "userId")}";
        if (Req.Enum(f, "trxType", "Deposit", "Withdrawal", "Credit_In", "Credit_Out", "Adjustment") is not { } type || type is < 1 or > 5) return "Invalid transaction type";
        if (Req.Dec(f, "trxAmount") is not { } amount || amount <= 0) return "Amount must be greater than zero";
        if (Req.ParseDate(Req.S(f, "trxDate")) is not { } date) return "Invalid transaction date";
        var fin = FinOf(c, u);
        if (type == 2 && amount > fin.Balance) return $"Insufficient balance ({fin.Balance:0.00})";
        if (type == 4 && amount > fin.Credit) return $"Insufficient credit ({fin.Credit:0.00})";
        var m = new Money { Id = _nextMoney++, UserId = u.Id, Type = type, Amount = amount, Comment = Req.S(f, "trxComment") ?? "", CreatedById = s.User.Id, Ip = ip, Date = date };
        c.Money.Add(m);
        var log = MoneyLog(m);
        AddLog(c, log);
        bus.Publish("transactions_log_reflection", new { data = log });
        return null;
    }

    /// <summary>The same reply convention as MoneyTransaction.</summary>
    public List<object> ManualPosition(Session s, JsonElement body, string ip, Bus bus)
    {
        var refused = new List<object>();
        foreach (var f in Forms(body, "newManualPositionForms"))
            if (OnePosition(s, f, ip, bus) is { } why) refused.Add(new { message = why });
        return refused;
    }

    string? OnePosition(Session s, JsonElement f, string ip, Bus bus)
    {
        var c = s.Company;
        if (Req.Lng(f, "userId") is not { } id || c.UserById(id) is not { Type: 1 } u) return $"Unknown client {Req.S(f, "userId")}";
        if (Req.Lng(f, "posCurrencyId") is not { } cid || ScriptById(cid) is not { Type: 1 } sc) return $"Unknown script {Req.S(f, "posCurrencyId")}";
        if (Req.Enum(f, "posType", "Buy", "Sell") is not { } side || side is not (1 or 2)) return "Invalid position type";
        if (Req.Dec(f, "posAmount") is not { } amount || amount <= 0) return "Amount must be greater than zero";
        if (Req.Dec(f, "posPrice") is not { } price || price <= 0) return "Price must be greater than zero";
        var commission = Req.Dec(f, "posOpenCommission") ?? 0;
        if (commission < 0) return "Commission can't be negative";
        if (Req.ParseDate(Req.S(f, "posDate")) is not { } date) return "Invalid position date";
        var p = new Position
        {
            Ticket = _nextTicket++, UserId = u.Id, CurrencyId = sc.Id, PosType = side, Amount = amount, Price = price, OpenCommission = commission,
            Comment = Req.S(f, "posComment") ?? "", Method = "MANUAL", CreatedById = s.User.Id, Ip = ip, Date = date,
        };
        c.Positions.Add(p);
        var log = OpenLog(c, p);
        AddLog(c, log);
        bus.Publish("transactions_log_reflection", new { data = log });
        bus.Reflect(35, u.Id, new
        {
            ticketId = p.Ticket, posCurrencyId = p.CurrencyId, posDate = p.Date.ToString(DateConv.Wire, CultureInfo.InvariantCulture),
            posAmount = p.Amount, posPrice = p.Price, posType = p.PosType, posComment = p.Comment, openCommission = p.OpenCommission,
            userId = p.UserId, refCurrencyId = sc.RefCurrencyId, contractSize = sc.ContractSize, directCalculation = sc.DirectCalculation,
            refDirectCalculation = sc.RefDirectCalculation, requiredMargin = sc.RequiredMargin, requiredMarginType = sc.RequiredMarginType,
        });
        return null;
    }
}
