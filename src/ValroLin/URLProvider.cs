/*
 * Builds request URLs from two format templates by filling in the environment, the API version,
 * the requested model type and the active camera name. The camera name is read from the headset
 * manager on every call, so each URL uses the camera active at that moment.
 */
using ValroLin.MVC.Model;

namespace ValroLin
{
    public class URLProvider
    {
        public enum ModelType { institution, location }
        private IHeadsetManager headsetManager;

        protected string allTemplate = "http://{0}.vrtours.example/api/{1}/Request/{2}/?app=VR&devicename={3}";
        protected string findTemplate = "http://{0}.vrtours.example/api/{1}/Request/{2}/{3}/?app=VR&devicename={4}";
        private readonly string environment = "www";
        private readonly string version = "3.0.0.1";

        public URLProvider(IHeadsetManager headsetManager)
        {
            this.headsetManager = headsetManager;
        }

        public string InstitutionURL()
        {
            string url = string.Format(allTemplate, environment, version, ModelType.institution.ToString(), headsetManager.GetActiveCameraName());
            // The extra flags go after devicename and start with & because the template has
            // already opened the query string.
            url += "&locations=summary&profileImg=photo&liveEvents=1";
            return url;
        }

        public string LocationURL(int id)
        {
            return string.Format(findTemplate, environment, version, ModelType.location.ToString() + ".fullTour", id, headsetManager.GetActiveCameraName());
        }
    }
}
