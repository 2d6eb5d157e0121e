using System.Globalization;
using System.Reflection;
using tangent.tomrun.data;

/// <summary>
/// Tuning values of the run, loaded from the in-game CONFING table (Key, Value rows; Key is a
/// field name below). SetData makes the loaded set the shared config.
/// </summary>
public class TomInGameConfig : DataLoader
{
    public static TomInGameConfig config;

    // Run speed (units per second), rising with distance from initSpeed to finalSpeed.
    public float initSpeed;
    public float finalSpeed;
    public float speedIncreasePerDistance;

    // Jumps: heights in units, gravity in units per second squared.
    public float gravityScale;
    public float jumpHeight;
    public float pogoJumpHeight;
    public float shoesJumpHeight;
    public float jetpackJumpHeight;
    public float rollingDuration;

    // Special jump: first allowed after specialJumpStartCoolTime s of play, then a
    // specialJumpPercent % chance per jump at most once every specialJumpCoolTime s.
    public float specialJumpStartCoolTime;
    public float specialJumpCoolTime;
    public float specialJumpPercent;

    // Track patterns: one row per patternUnitSize units; difficulty steps by play time (s).
    public float patternUnitSize;
    public float easyPatternTime;
    public float normalPatternTime;
    public float hardPatternTime;

    // Red buses change lane within shiftingTime s of the runner's arrival.
    public float shiftingTime;
    public float busShiftSpeed;
    public float busShiftTailSpeed;

    // Gold pocket: duration (s), chance (%) per tunnel row, coins paid at the end.
    public float goldPocketTime;
    public float goldPocketPercent;
    public int goldPocketCoin;

    // Seconds the continue offer waits after a crash.
    public float continueTime;

    public void DataClear()
    {
        config = null;
    }

    public void SetData(string strCSV)
    {
        CSV2Class<EtcConfigData> csv = new CSV2Class<EtcConfigData>();
        csv.Load(strCSV);

        foreach (EtcConfigData row in csv.All)
        {
            FieldInfo field = typeof(TomInGameConfig).GetField(row.Key, BindingFlags.Public | BindingFlags.Instance);
            if (field != null)
            {
                field.SetValue(this, System.Convert.ChangeType(row.Value, field.FieldType, CultureInfo.InvariantCulture));
            }
        }
        config = this;
    }
}
