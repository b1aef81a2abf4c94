using System.Linq;

namespace Sylenix.CS.Universal.Classes {
    /// <summary>
    /// A general purpose api response model.
    /// </summary>
    public class ApiResponse : ApiResponse<object> {
        /// <summary>
        /// Combines multiple API responses into one.
        /// </summary>
        public static ApiResponse Combine(params ApiResponse [] apiResponses) {
            // Data keeps each response's data in input order; Message joins only the failure
            // messages with spaces, so it is empty when every response succeeded. With no
            // arguments, Successful is true, since All on an empty sequence is true.
            ApiResponse result = new ApiResponse {
                Data = apiResponses.Select(m => m.Data).ToArray(),
                Message = string.Join(" ", apiResponses.Where(m => !m.Successful).Select(m => m.Message)),
                Successful = apiResponses.All(m => m.Successful)
            };

            return result;
        }
    }

    /// <summary>
    /// A general purpose api response model.
    /// </summary>
    public class ApiResponse<T> {
        /// <summary>
        /// The data the request returned.
        /// </summary>
        public T Data { get; set; }

        /// <summary>
        /// A message to be given to the user.
        /// </summary>
        public string Message { get; set; }

        /// <summary>
        /// Whether or not the request was successful.
        /// </summary>
        public bool Successful { get; set; }

        /// <summary>
        /// Marks the request failed, with the message of the innermost exception for the user.
        /// </summary>
        public void OnException(System.Exception exception) {
            Successful = false;
            Message = exception.GetBaseException().Message;
        }

        /// <summary>
        /// Casts a standard API response to a typed response.
        /// </summary>
        public static explicit operator ApiResponse<T>(ApiResponse a) {
            // Throws InvalidCastException when Data is not a T; a null Data casts to null for
            // reference T but throws for a non-nullable value type.
            return new ApiResponse<T> {
                Data = (T)a.Data,
                Message = a.Message,
                Successful = a.Successful
            };
        }

        /// <summary>
        /// Implicitly casts a typed API response to a standard response.
        /// </summary>
        public static implicit operator ApiResponse(ApiResponse<T> a) {
            return new ApiResponse {
                Data = a.Data,
                Message = a.Message,
                Successful = a.Successful
            };
        }
    }
}
