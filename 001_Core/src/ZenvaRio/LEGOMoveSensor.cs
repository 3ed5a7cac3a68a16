/*
 * Exposes a move sensor's speed and count readings. Each value update is relayed to move-sensor
 * delegates according to the mode it arrived in.
 */
namespace ZenvaRio
{
  public class LEGOMoveSensor : LEGOService
  {

    //MARK: - Enum

    public enum LEMoveSensorMode
    {
      /// <summary>
      /// The implicit values are Speed 0, Count 1 and Unknown 2, and raw mode numbers are cast to
      /// these below.
      /// </summary>
      Speed,
      Count,
      Unknown
    }

    //MARK: - Properties
    public LEGOMoveSensor(JSONNode jsonData, ILEGODevice legoDevice)
      : base(jsonData, legoDevice)
    {
    }
    public LEGOValue Speed => ValueForMode((int)LEMoveSensorMode.Speed);
    public LEGOValue Count => ValueForMode((int)LEMoveSensorMode.Count);
    /// <summary>
    /// This is Unknown when no input format is set. A raw mode of 2 also reads as Unknown.
    /// </summary>
    public LEMoveSensorMode MoveSensorMode => InputFormat == null ? LEMoveSensorMode.Unknown : (LEMoveSensorMode)InputFormat.Mode;

    //MARK: - LEGOInternalService
    protected override void NotifySpecificObservers(LEGOValue oldValue, LEGOValue newValue)
    {
      switch ((LEMoveSensorMode)newValue.Mode) 
      {
        case LEMoveSensorMode.Speed:
          _delegates.OfType<ILEGOMoveSensorDelegate>().ForEach(serviceDelegate => {
            serviceDelegate.DidUpdateSpeed(this, oldValue, newValue);
          });
          break;
        case LEMoveSensorMode.Count:
          _delegates.OfType<ILEGOMoveSensorDelegate>().ForEach(serviceDelegate => {
            serviceDelegate.DidUpdateCount(this, oldValue, newValue);
          });
        break;
        // Unknown and unmatched modes are only logged, here as a warning, whereas the tacho motor
        // logs an error.
        default: 
          logger.Warn("Received value update for unknown mode: " + newValue.Mode);
          break;
      }
    }

    private static LEGO.SiCP.Logger.ILog logger = LEGO.SiCP.Logger.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
  }
}
