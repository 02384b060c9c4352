/*
 * Asynchronously lists job applications and applies to a job by its URL id, returning a bool.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using FenraRo.Models;

namespace FenraRo.Services
{
    public interface IApplicationService
    {
        Task<List<JobApplication>> GetApplications();
        Task<bool> ApplyToJob(string urlId);
    }

}
