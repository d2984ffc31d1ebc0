/*
 * Holds the help text for one command: a description, parameter and returned-variable lists made
 * of name, type and description entries, and a sample JSON string. The constructor stores its four
 * arguments as given, without checks.
 */
using System;
using System.Collections.Generic;

namespace MeasurePro.Models
{
    public class CommandDocumentation
    {
        public string CommandDescription { get; set; }

        public List<Returns> Parameters { get; set; }

        public List<Returns> VariableReturns { get; set; }

        public string SampleJson { get; set; }

        public CommandDocumentation(string cdescrip, List<Returns> param, List<Returns> returns, string json)
        {
            CommandDescription = cdescrip;
            Parameters = param;
            VariableReturns = returns;
            SampleJson = json;
        }

        /// <summary>
        /// One name, type and description entry, used for both the parameter list and the
        /// returned-variable list.
        /// </summary>
        public class Returns
        {
            public string Name { get; set; }

            public string Type { get; set; }

            public string Description { get; set; }

            public Returns(string name, string type, string description)
            {
                Name = name;
                Type = type;
                Description = description;
            }
        }
    }
}
