/*
 * Checks that a fresh start opens on the home screen with its view model bound, logs that
 * navigation and shows the three entry buttons.
 */
using Xunit;

namespace FenraRo.Tests
{
    public class StartTests
    {
        [Fact]
        public void SplashStartsTheAppOnHomeWithItsViewModelBound()
        {
            var screen = DeviceSession.Run("show");

            Assert.Contains("[HomeView]", screen);
            Assert.Contains("Navigation ViewModel=HomeViewModel", screen);
            Assert.Contains("[Iniciar Sesión]", screen);
            Assert.Contains("[Registrarme]", screen);
            Assert.Contains("[Explorar Oportunidades]", screen);
        }
    }
}
