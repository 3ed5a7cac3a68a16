/*
 * Exposes a current sensor's reading in milliamps and passes each value update that arrives in the
 * Current mode, with its old and new values, to current-sensor delegates.
 */
namespace ZenvaRio
{
  public class LEGOCurrentSensor : LEGOService
  {
    public LEGOCurrentSensor(JSONNode jsonData, ILEGODevice legoDevice)
      : base(jsonData, legoDevice)
    {
    }

    public LEGOValue MilliAmp => ValueForMode ((int) LEGOCurrentSensorMode.Current);

    protected override void NotifySpecificObservers (LEGOValue oldValue, LEGOValue newValue)
    {
      // Updates in other modes are ignored.
      if ((LEGOCurrentSensorMode) newValue.Mode == LEGOCurrentSensorMode.Current) {
        _delegates.OfType<ILEGOCurrentSensorDelegate> ().ForEach (serviceDelegate => {
          serviceDelegate.DidUpdateMilliAmp (this, oldValue, newValue);
        });
      }
    }
  }
}
