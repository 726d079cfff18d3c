#!/usr/bin/env bash
# Stand-in for the client's server, which this project doesn't hold: sends each line back to its sender.
exec socat TCP-LISTEN:4444,bind=127.0.0.1,reuseaddr,fork PIPE
