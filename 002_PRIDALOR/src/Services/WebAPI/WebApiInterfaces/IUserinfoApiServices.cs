namespace PRIDALOR.Services.WebAPI.WebApiInterfaces
{
    /// <summary>
    /// Marks the class of these web-service calls; its methods are all static.
    /// </summary>
    public interface IUserinfoApiServices
    {
    }
}
