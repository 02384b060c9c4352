/*
 * Declares access to terms and conditions: fetching them, checking whether a postulant has
 * answered, and recording acceptance or rejection.
 */
using FenraRo.Models;
using FenraRo.Models.Enums;
using System.Threading.Tasks;

namespace FenraRo.Services.TermsAndConditionsService
{
    public interface ITermsAndConditionsService
    {
        Task<TermsAndConditions> GetTermsAndConditions();
        /// <summary>
        /// Returns an enum rather than a bool.
        /// </summary>
        Task<TermsAndConditionsAnswerEnum> IsTermsAndConditionsAnswered(string postulantId);
        Task UpdateTermsAndConditions(string postulantId, bool accepted);
    }
}
