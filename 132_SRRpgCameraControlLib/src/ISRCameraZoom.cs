/*
 * Declares a zoom action extending ISRCameraAction with speed, rub, a zoom acceleration value, a
 * limiteDistance switch, a minimum–maximum zoom range and axis names given as params strings.
 */
namespace SRRpgCameraControlLib {
  public interface ISRCameraZoom : ISRCameraAction {
    float speed { get;set;}

    float rub { get;set;}

    bool limiteDistance {get;set;}

    void SetZoomRange(float minValue, float maxValue);
    void SetZoomAxis(params string[] axisNames);

    //缩放加速度
    float ZoomAcceleratedSpeed {get;set;}
  }
}
