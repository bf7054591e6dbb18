/*
 * Declares the four settable values ECRClient reads for credentials and its region.
 */
namespace AWSECR.Configuration
{
    public interface IECRConfiguration
    {
        string Region { get; set; }
        string AwsAccessKey { get; set; }
        string AwsSecretAccessKey { get; set; }
        string AwsSessionToken { get; set; }
    }
}
