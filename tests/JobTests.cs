// Each test puts its rows straight into MariaDB (behind the SQL Server stand-in), then calls the job
// as a user does, through nginx on 127.0.0.1:8080, and checks what comes back against those rows.
using System.Text;
using System.Text.Json;
using MySqlConnector;
using Xunit;

public class JobTests
{
    const string Login = "usr=tester&pw=pw1";
    static readonly HttpClient Http = new() { BaseAddress = new Uri("http://127.0.0.1:8080/api/") };
    /// <summary>
    /// Incremented before each insert in Line and never reset, so every TFSEL row in a test run
    /// gets a new first value, even though the constructor empties the table before each test.
    /// </summary>
    static int line;

    /// <summary>
    /// xUnit builds a new JobTests for each test, so this runs before every one. REPLACE keeps
    /// login row 900 (tester/pw1) pointing at ACCOUNT_4, the five tables are emptied, and a single
    /// C_ACC row is put back.
    /// </summary>
    public JobTests()
    {
        Sql("Brilalix", "REPLACE INTO U_ser VALUES (900, @p0, @p1, @p2)", "tester", "pw1", "ACCOUNT_4");
        foreach (var table in new[] { "DALEL_ACCOUNT", "ASSET_estate", "TFSEL", "C_ACC", "TYPEE" }) Sql("ACCOUNT_4", "DELETE FROM " + table);
        Sql("ACCOUNT_4", "INSERT INTO C_ACC VALUES (3, 4, 6, 7, 9)");
    }

    static object Sql(string db, string sql, params object[] values)
    {
        using var c = new MySqlConnection("Server=/run/mysqld/mysqld.sock;Protocol=Unix;User ID=root;Database=" + db);
        c.Open();
        var cmd = new MySqlCommand(sql, c);
        for (int i = 0; i < values.Length; i++) cmd.Parameters.AddWithValue("@p" + i, values[i]);
        return cmd.ExecuteScalar();
    }

    /// <summary>
    /// SEQ is used as NO_ACC too, TBIA is 0, and TEL is "7" followed by the sequence number. For
    /// example, account 5 gets TEL 75, which the Put test expects to stay unchanged.
    /// </summary>
    static void Account(int seq, string name, int cas1 = 0, int cas2 = 0, int tAcc = 0) =>
        Sql("ACCOUNT_4", "INSERT INTO DALEL_ACCOUNT (SEQ, NO_ACC, NM_ACC, TBIA, CAS1, CAS2, T_ACC, TEL) VALUES (@p0, @p0, @p1, 0, @p2, @p3, @p4, @p5)", seq, name, cas1, cas2, tAcc, "7" + seq);

    /// <summary>
    /// The line is dated now minus daysAgo days, keeping the time of day; madin and dain fill the
    /// last two columns. For example, Line(1, 0, 40) credits 40 to account 1 today.
    /// </summary>
    static void Line(int acc, decimal madin, decimal dain, int daysAgo = 0) =>
        Sql("ACCOUNT_4", "INSERT INTO TFSEL VALUES (@p0, @p1, @p2, @p3, @p4, @p5)", ++line, acc, DateTime.Now.AddDays(-daysAgo), "قيد", madin, dain);

    /// <summary>
    /// Appends the login as more query parameters, so every path passed here must already end in a
    /// query string ("?x=" when the job needs none), and the reply must be a JSON array.
    /// </summary>
    static JsonElement[] Get(string path) => JsonDocument.Parse(Http.GetStringAsync(path + "&" + Login).Result).RootElement.EnumerateArray().ToArray();

    /// <summary>
    /// Sends the body without the login. It returns the response text whatever the status code,
    /// since HttpClient.Send does not throw on an error status.
    /// </summary>
    static string Send(HttpMethod method, string path, string json) =>
        Http.Send(new HttpRequestMessage(method, path) { Content = new StringContent(json, Encoding.UTF8, "application/json") }).Content.ReadAsStringAsync().Result;

    /// <summary>
    /// Joins the chosen properties of each row with spaces and the rows with " | ". An empty or
    /// null property prints as nothing, which is why the bank row in the Aco test shows two spaces.
    /// </summary>
    static string Rows(IEnumerable<JsonElement> rows, params string[] columns) =>
        string.Join(" | ", rows.Select(r => string.Join(" ", columns.Select(c => r.GetProperty(c).ToString()))));

    [Fact]
    public void Datazom_answers_the_login_row_and_nothing_for_a_wrong_password()
    {
        Assert.Equal("900 tester ACCOUNT_4", Rows(Get("Datazom?x="), "LOGID", "LOGNAME", "D_atabase"));
        // A wrong password still gets a success status with an empty array from Datazom, whereas
        // Aco answers 401.
        Assert.Empty(JsonDocument.Parse(Http.GetStringAsync("Datazom?usr=tester&pw=wrong").Result).RootElement.EnumerateArray());
    }

    [Fact]
    public void Aco_lists_every_account_with_its_balance()
    {
        Account(1, "صندوق");
        Account(2, "بنك");
        Line(1, 100.5m, 0);
        Line(1, 0, 40);
        // Account 1 has 100.5 debit less 40 credit, giving 60.50 on the عليه side. Account 2 has
        // no lines, so its balance is blank. The rows are sorted here so that the order of Aco's
        // reply does not matter.
        Assert.Equal("1 صندوق 60.50 عليه | 2 بنك  له", Rows(Get("Aco?x=").OrderBy(r => r.GetProperty("SEQ").GetInt32()), "SEQ", "NM_ACC", "R_s", "Cas"));
        Assert.Equal(System.Net.HttpStatusCode.Unauthorized, Http.GetAsync("Aco?usr=tester&pw=wrong").Result.StatusCode);
    }

    [Fact]
    public void Srch_finds_names_that_start_with_str_or_all_of_them_by_name()
    {
        Account(1, "محمد");
        Account(2, "علي");
        Account(3, "مازن");
        // Only the two names starting with م come back, in name order. An empty str returns all
        // three names.
        Assert.Equal("مازن | محمد", Rows(Get("Srch?str=" + Uri.EscapeDataString("م")), "NM_ACC"));
        Assert.Equal("علي | مازن | محمد", Rows(Get("Srch?str="), "NM_ACC"));
    }

    [Fact]
    public void Get_Rased_returns_the_balance_of_the_account()
    {
        Account(1, "صندوق");
        Account(2, "بنك");
        Line(1, 100, 0);
        Line(1, 0, 40);
        Line(2, 7, 0);
        // Account 2's line must not count toward account 1: 100 − 40 = 60. Account 3 has no row
        // and no lines, and the result is still 0.
        Assert.Equal(60m, decimal.Parse(Http.GetStringAsync("Get_Rased/1?" + Login).Result));
        Assert.Equal(0m, decimal.Parse(Http.GetStringAsync("Get_Rased/3?" + Login).Result));
    }

    [Fact]
    public void ListRased_lists_the_class_accounts_with_a_balance()
    {
        Account(1, "أحمد", cas1: 3);
        Account(2, "باسم", cas1: 3);
        Account(3, "ثابت", cas1: 3);
        Account(4, "جمال", cas1: 4);
        Line(1, 100, 40);
        Line(2, 0, 25);
        Line(3, 10, 10);
        Line(4, 5, 0);
        // Class 3 holds accounts 1 to 3, giving 100 − 40 = 60 on the عليه side and 0 − 25 = −25 on
        // the له side. Account 3 nets to 0 and is left out, and account 4 belongs to class 4.
        Assert.Equal("أحمد 60.00 عليه | باسم -25.00 له", Rows(Get("ListRased?C_ACC=3"), "NM_ACC", "R_s", "Cas"));
    }

    [Fact]
    public void ListRased_class_9_counts_only_the_VW4_lines()
    {
        Account(1, "دار", cas1: 9, tAcc: 1);
        Account(2, "ذهب", cas1: 9);
        Line(1, 70, 0);
        Line(2, 80, 0);
        // Only account 1, which has T_ACC 1, shows up, so account 2's 80 is not counted.
        Assert.Equal("دار 70.00 عليه", Rows(Get("ListRased?C_ACC=9"), "NM_ACC", "R_s", "Cas"));
    }

    [Fact]
    public void ListDate_FN_1_gives_the_last_30_lines()
    {
        Account(1, "صندوق");
        // Thirty-one daily lines with madin 1 to 31, going back 0 to 30 days, plus a credit 40
        // days old.
        for (int i = 0; i < 31; i++) Line(1, i + 1, 0, daysAgo: i);
        Line(1, 0, 9.25m, daysAgo: 40);
        var rows = Get("ListDate?C_ACC=1&FN=1");
        Assert.Equal(30, rows.Length);
        // The newest line comes first: today's 1.0, with Date1 at midnight. The last row is 30.0,
        // so the 30-day-old and 40-day-old lines are dropped.
        Assert.Equal("1.0 عليه " + DateTime.Now.ToString("yyyy-MM-dd") + "T00:00:00", Rows(rows.Take(1), "R_s", "Cas", "Date1"));
        Assert.Equal("30.0", Rows(rows.Skip(29), "R_s"));
    }

    [Fact]
    public void ListDate_FN_2_gives_the_last_two_days_from_VW4_then_VW5()
    {
        Account(1, "خزينة", tAcc: 1);
        Account(2, "علي");
        Line(1, 50, 0);
        Line(1, 0, 20);
        Line(1, 5, 0, daysAgo: 3);
        Line(2, 30, 0);
        Line(2, 0, 8, daysAgo: 3);
        // For account 1, only today's two lines come back: the 20 credit as دخول, then the 50
        // debit as خروج. The 3-day-old line is left out; for account 2, only today's 30 appears.
        Assert.Equal("20.00 دخول | 50.00 خروج", Rows(Get("ListDate?C_ACC=1&FN=2"), "R_s", "Cas"));
        Assert.Equal("30.00 عليه", Rows(Get("ListDate?C_ACC=2&FN=2"), "R_s", "Cas"));
    }

    [Fact]
    public void Currency_gives_each_currency_with_a_balance_and_its_side()
    {
        Account(1, "دولار");
        Account(2, "يورو");
        Account(3, "ريال");
        Account(10, "حساب", cas2: 1, tAcc: 1);
        Account(11, "حساب", cas2: 5);
        Account(12, "حساب", cas2: 2, tAcc: 1);
        Sql("ACCOUNT_4", "INSERT INTO TYPEE (NO_Tm, NM_TY, NUMBR, FR) VALUES (1, 'a', 1, 5), (2, 'b', 2, 6), (3, 'c', 3, 7)");
        Line(10, 100, 0);
        Line(11, 0, 150);
        Line(12, 30, 0);
        // Account 10's 100 less account 11's 150 gives 50 on the له side for currency 1, and
        // account 12's 30 gives currency 2. Currency 3 has no lines and is absent.
        Assert.Equal("1 دولار 50.00 له | 2 يورو 30.00 عليه", Rows(Get("currency?x=").OrderBy(r => r.GetProperty("SEQ").GetInt32()), "SEQ", "NM_ACC", "R_s", "Cas"));
    }

    [Fact]
    public void Profits_gives_each_type_with_a_balance_and_its_sign()
    {
        Sql("ACCOUNT_4", "INSERT INTO TYPEE (NO_Tm, NM_TY, TYP, WHDA) VALUES (1, 'أرباح', 20, 21), (2, 'خسائر', 22, 23), (3, 'صفر', 24, 25)");
        Line(20, 0, 100);
        Line(21, 30, 0);
        Line(22, 40, 0);
        // No DALEL_ACCOUNT rows exist here; the lines use TYPEE's TYP and WHDA values. Type 1 gets
        // 100 − 30 = 70 with "+", type 2 gets 40 with "-", and type 3 is absent.
        Assert.Equal("1 أرباح 70.00 + | 2 خسائر 40.00 -", Rows(Get("profits?x=").OrderBy(r => r.GetProperty("SEQ").GetInt32()), "SEQ", "NM_ACC", "R_s", "Cas"));
    }

    [Fact]
    public void Post_DALEL_ACCOUNT_stores_the_account()
    {
        Assert.Equal("1", Send(HttpMethod.Post, "DALEL_ACCOUNT", "{\"SEQ\":5,\"NO_ACC\":105,\"NM_ACC\":\"جديد\",\"CAS1\":3,\"TEL\":\"555\"}"));
        // The body "1" is the job's answer. The stored row is then read straight from MariaDB.
        Assert.Equal("105 جديد 3 555", Sql("ACCOUNT_4", "SELECT CONCAT_WS(' ', NO_ACC, NM_ACC, CAS1, TEL) FROM DALEL_ACCOUNT WHERE SEQ = 5"));
    }

    [Fact]
    public void Put_DALEL_ACCOUNT_changes_only_the_name_and_number()
    {
        Account(5, "قديم", cas1: 3);
        Assert.Equal("1", Send(HttpMethod.Put, "DALEL_ACCOUNT", "{\"SEQ\":5,\"NO_ACC\":500,\"NM_ACC\":\"معدل\",\"TEL\":\"0\"}"));
        // CAS1 stays 3 and TEL stays 75 from Account, so the TEL of "0" in the body is not stored.
        Assert.Equal("500 معدل 3 75", Sql("ACCOUNT_4", "SELECT CONCAT_WS(' ', NO_ACC, NM_ACC, CAS1, TEL) FROM DALEL_ACCOUNT WHERE SEQ = 5"));
    }

    [Fact]
    public void Post_ASSET_station_stores_the_estate()
    {
        Assert.Equal("1", Send(HttpMethod.Post, "ASSET_station", "{\"NO_estate\":7,\"NM_estate\":\"عقار\"}"));
        Assert.Equal("عقار", Sql("ACCOUNT_4", "SELECT NM_estate FROM ASSET_estate WHERE NO_estate = 7"));
    }
}
